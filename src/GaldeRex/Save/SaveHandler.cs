/*
 * Writes values to disk with BinaryFormatter and reads them back as Maybe results, and wraps
 * PlayerPrefs with default-aware getters and setters. SaveData, LoadData, LoadAllData and
 * deleteAllFilesInSaveFolder work under Application.persistentDataPath, while the set-folder
 * methods take the folder as given. Data is written either inside a SaveFile wrapper that also
 * records Application.version, or bare, and a file must be loaded the same way it was saved.
 * Failures are logged and reported as false or an empty Maybe, but a non-serializable T throws
 * before any file is touched.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

namespace GaldeRex.Save
{
    public static class SaveHandler
    {
        /// <summary>
        /// Wrapper used by SaveData and by the wrapped set-folder save; the loaders here return
        /// only data and do not read version.
        /// </summary>
        [Serializable]
        private struct SaveFile<T>
        {
            public string version;
            public T data;

            public SaveFile(T _data)
            {
                data = _data;
                version = Application.version;
            }
        }

        /// <summary>
        /// The path is persistentDataPath + "/" + _path_to_save + _file_name with no separator
        /// between the last two, so a folder needs a trailing slash: "slot1/" and "a.sav" give
        /// persistentDataPath/slot1/a.sav, while "" puts the file in persistentDataPath itself.
        /// </summary>
        public static bool SaveData<T>(this T _data, string _file_name, string _path_to_save = "")
        {
            // Checked outside the try, so this exception reaches the caller instead of being
            // logged.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("Cannot save none serializable data! In SaveHandler.SaveData()");
            }

            try
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/" + _path_to_save);

                // File.Create replaces any existing file with the same name.
                BinaryFormatter formatter = new BinaryFormatter();
                using FileStream file_stream = File.Create(Application.persistentDataPath + "/" + _path_to_save + _file_name);
                formatter.Serialize(file_stream, new SaveFile<T>(_data));
                file_stream.Close();

                return true;
            }
            catch (Exception _e)
            {
                Debug.LogError(string.Format("Failed to save file: {0} due to error: {1}", _file_name, _e));
                return false;
            }
        }

        /// <summary>
        /// Writes T without the SaveFile wrapper, so read such files back with
        /// LoadDataFromSetFolder and _used_save_file false, or with Deserialize; LoadData would
        /// fail its cast and return an empty Maybe.
        /// </summary>
        public static bool SaveDataWithoutSaveFileClass<T>(this T _data, string _file_name, string _path_to_save = "")
        {
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("Cannot save none serializable data! In SaveHandler.SaveData()");
            }

            try
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/" + _path_to_save);

                BinaryFormatter formatter = new BinaryFormatter();
                using FileStream file_stream = File.Create(Application.persistentDataPath + "/" + _path_to_save + _file_name);
                formatter.Serialize(file_stream, _data);
                file_stream.Close();

                return true;
            }
            catch (Exception _e)
            {
                Debug.LogError(string.Format("Failed to save file: {0} due to error: {1}", _file_name, _e));
                return false;
            }
        }

        /// <summary>
        /// Takes a path relative to persistentDataPath, the same form LoadData expects.
        /// </summary>
        public static bool DoesFileExists(string _file_path_and_name)
        {
            return File.Exists(Application.persistentDataPath + "/" + _file_path_and_name);
        }

        /// <summary>
        /// Loads files only from the folder itself, not subfolders, whose names match "*" +
        /// _extension, so ".sav" becomes "*.sav"; each must hold a SaveFile wrapper. A missing
        /// folder gives an empty list.
        /// </summary>
        public static List<T> LoadAllData<T>(string _path, string _extension)
        {
            if(!Directory.Exists(Application.persistentDataPath + "/" + _path))
            {
                return new List<T>();
            }

            try
            {
                List<T> data = new List<T>();

                // GetFiles returns full paths, so each path is passed as the file name with an
                // empty folder.
                var info = Directory.GetFiles(Application.persistentDataPath + "/" + _path, "*" + _extension);

                foreach (var file_path in info)
                {
                    // A file that cannot be read is logged and skipped; the others are still loaded.
                    LoadDataFromSetFolder<T>(file_path, "", true).doActionIfSome(data.Add);
                }

                return data;
            }
            catch (Exception _e)
            {
                Debug.LogError(string.Format("Failed to load save file: {0} due to error: {1}", _path, _e));
                return new List<T>();
            }
        }

        /// <summary>
        /// Expects a SaveFile wrapper; a missing file returns an empty Maybe without logging, while
        /// a read or cast failure is logged.
        /// </summary>
        public static Maybe<T> LoadData<T>(string _file_path_and_name)
        {
            if (!File.Exists(Application.persistentDataPath + "/" + _file_path_and_name))
            {
                return new Maybe<T>();
            }

            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                using FileStream file_stream = File.Open(Application.persistentDataPath + "/" + _file_path_and_name, FileMode.Open);
                SaveFile<T> save_file = (SaveFile<T>)formatter.Deserialize(file_stream);
                file_stream.Close();

                return save_file.data.maybe(); 
            }
            catch(Exception _e)
            {
                Debug.LogError(string.Format("Failed to load save file: {0} due to error: {1}", _file_path_and_name, _e));
                return new Maybe<T>();
            }
        }

        public static T TryLoad<T>(string _file_path, Func<T> _default_constructor)
        {
            // _default_constructor runs only when loading fails.
            Maybe<T> maybe = GaldeRex.Save.SaveHandler.LoadData<T>(_file_path);

            if (maybe.is_some)
            {
                return maybe.value;
            }
            else
            {
                Debug.Log("Failed to load file at " + _file_path + ". Setting default values instead");
                return _default_constructor();
            }
        }

        public static T TryLoad<T, T2>(string _file_path, Func<T2, T> _converter, Func<T> _default_constructor)
        {
            // Reads the file as stored type T2 and maps it to T with _converter; exceptions thrown
            // by _converter are not caught here.
            Maybe<T2> maybe = GaldeRex.Save.SaveHandler.LoadData<T2>(_file_path);

            if (maybe.is_some)
            {
                return _converter(maybe.value);
            }
            else
            {
                Debug.Log("Failed to load file at " + _file_path + ". Setting default values instead");
                return _default_constructor();
            }
        }

        // Saves a file to a set folder. Will create directory if it doesn't exit!
        public static bool SaveDataToSetFolder<T>(T _data, string _file_name, string _path_to_save = "/", bool _use_save_file = true)
        {
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("Cannot save none serializable data! In SaveHandler.SaveData()");
            }

            try
            {
                // The folder is joined to _file_name directly, so it needs a trailing separator;
                // the default "/" writes to the rooted path "/" + _file_name.
                Directory.CreateDirectory(_path_to_save);

                BinaryFormatter formatter = new BinaryFormatter();
                using FileStream file_stream = File.Create(_path_to_save + _file_name);
                if (_use_save_file)
                {
                    formatter.Serialize(file_stream, new SaveFile<T>(_data));
                }
                else
                {
                    formatter.Serialize(file_stream, _data);
                }
                file_stream.Close();

                return true;
            }

            catch (Exception _e)
            {
                Debug.LogError(string.Format("Failed to save file: {0} due to error: {1}", _file_name, _e));
                return false;
            }
        }

        // Loads a file from a set folder 
        public static Maybe<T> LoadDataFromSetFolder<T>(string _file_name, string _path_to_save, bool _used_save_file)
        {
            // _used_save_file must match how the file was written; a mismatch fails the cast,
            // which is logged and yields an empty Maybe.
            if (!File.Exists(_path_to_save + _file_name))
            {
                return new Maybe<T>();
            }

            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                using FileStream file_stream = File.Open(_path_to_save + _file_name, FileMode.Open);
                T loaded;
                if (_used_save_file)
                {
                    SaveFile<T> save_file = (SaveFile<T>)formatter.Deserialize(file_stream);
                    loaded = save_file.data;
                }
                else
                {
                    loaded = (T)formatter.Deserialize(file_stream);
                }
                file_stream.Close();

                return loaded.maybe();
            }
            catch (Exception _e)
            {
                Debug.LogError(string.Format("Failed to load save file: {0} due to error: {1}", _path_to_save + _file_name, _e));
                return new Maybe<T>();
            }
        }

        /// <summary>
        /// Expects bytes of a bare T, not a SaveFile; there is no try here, so format or cast
        /// errors reach the caller.
        /// </summary>
        public static T Deserialize<T>(byte[] _data)
        {
            using (var ms = new MemoryStream(_data))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                return (T)formatter.Deserialize(ms);
            }
        }

        /// <summary>
        /// Removes the folder itself, not only its files, and a missing folder counts as success.
        /// With _recursive false, a non-empty folder makes Directory.Delete throw, which is logged
        /// and returns false. An empty _folder targets persistentDataPath as a whole.
        /// </summary>
        public static bool deleteAllFilesInSaveFolder(string _folder, bool _recursive = true)
        {
            string path = Application.persistentDataPath + "/" + _folder;

            if (!Directory.Exists(path))
            {
                return true; 
            }
            else
            {
                try
                {
                    Directory.Delete(path, _recursive);
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Log(string.Format("Failed to delete directory at path: {0}. Due to error: {1}", path, e));
                    return false;
                }
            }
        }


        #region Player Prefs Saving
        /// <summary>
        /// The getters return _default only when the key is absent.
        /// </summary>
        public static string getPlayerPrefsString(string _key, string _default)
        {
            return PlayerPrefs.HasKey(_key) ? PlayerPrefs.GetString(_key) : _default;
        }

        public static float getPlayerPrefsFloat(string _key, float _default = -1.0f)
        {
            return PlayerPrefs.HasKey(_key) ? PlayerPrefs.GetFloat(_key) : _default;
        }

        public static int getPlayerPrefsInt(string _key, int _default = -1)
        {
            return PlayerPrefs.HasKey(_key) ? PlayerPrefs.GetInt(_key) : _default;
        }

        public static bool getPlayerPrefsBool(string _key, bool _default = false)
        {
            // Bools are stored as the ints 1 and 0, and -1 marks a missing key, so a stored -1
            // also yields _default and any other value except 1 reads as false.
            int stored_value = getPlayerPrefsInt(_key, -1);

            return stored_value != -1 ? (stored_value == 1 ? true : false) : _default;
        }

        /// <summary>
        /// With _save false the value is only set in memory until PlayerPrefs.Save runs.
        /// </summary>
        public static void savePlayerPref(string _key, string _value, bool _save = true)
        {
            PlayerPrefs.SetString(_key, _value);
            if (_save)
            {
                PlayerPrefs.Save();
            }
            return;
        }

        public static void savePlayerPref(string _key, float _value, bool _save = true)
        {
            PlayerPrefs.SetFloat(_key, _value);
            if (_save)
            {
                PlayerPrefs.Save();
            }
            return;
        }

        public static void savePlayerPref(string _key, int _value, bool _save = true)
        {
            PlayerPrefs.SetInt(_key, _value);
            if (_save)
            {
                PlayerPrefs.Save();
            }
            return;
        }

        public static void savePlayerPref(string _key, bool _value, bool _save = true)
        {
            // Stores true as 1 and false as 0, the encoding getPlayerPrefsBool reads.
            savePlayerPref(_key, _value ? 1 : 0, _save);
        }
        #endregion Player Prefs Saving
    }
}
