// Stand-in for the FMOD audio package. Nothing is played: each event instance keeps its state
// (playback, volume, parameters) and every sound asked for is printed as one "[audio] ..." line.
using System.Collections.Generic;
using System.Globalization;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
    }
}

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING,
    }

    /// <summary>Handle to one event instance; copies share the same instance. default is an invalid handle.</summary>
    public struct EventInstance
    {
        private sealed class State
        {
            public string path;
            public PLAYBACK_STATE playback = PLAYBACK_STATE.STOPPED;
            public float volume = 1f;
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        }

        private readonly State state;

        internal EventInstance(string path) { state = new State { path = path }; }

        internal static string format(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

        public RESULT start()
        {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            state.playback = PLAYBACK_STATE.PLAYING;
            global::System.Console.WriteLine($"[audio] start {state.path} volume {format(state.volume)}");
            return RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            if (volume == state.volume) return RESULT.OK;
            state.volume = volume;
            global::System.Console.WriteLine($"[audio] {state.path} volume {format(volume)}");
            return RESULT.OK;
        }

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            state.parameters[name] = value;
            global::System.Console.WriteLine($"[audio] {state.path} {name} = {format(value)} (volume {format(state.volume)})");
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE playback)
        {
            playback = state == null ? PLAYBACK_STATE.STOPPED : state.playback;
            return state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }

    /// <summary>The Studio system; holds the global parameters. default is an invalid handle.</summary>
    public struct System
    {
        private readonly Dictionary<string, float> parameters;

        private System(Dictionary<string, float> parameters) { this.parameters = parameters; }

        internal static System create() => new System(new Dictionary<string, float>());

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            if (parameters == null) return RESULT.ERR_INVALID_HANDLE;
            parameters[name] = value;
            global::System.Console.WriteLine($"[audio] global {name} = {EventInstance.format(value)}");
            return RESULT.OK;
        }
    }
}

namespace FMODUnity
{
    /// <summary>Reference to an event, by path such as "event:/Music"; the host sets Path.</summary>
    public struct EventReference
    {
        public string Path;

        public override string ToString() => Path;
    }

    public static class RuntimeManager
    {
        public static FMOD.Studio.System StudioSystem { get; } = FMOD.Studio.System.create();

        public static FMOD.Studio.EventInstance CreateInstance(EventReference eventReference)
        {
            return new FMOD.Studio.EventInstance(eventReference.ToString());
        }
    }
}
