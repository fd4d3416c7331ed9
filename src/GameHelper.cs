/*
 * Extension lookups that give each region a fixed level range, a fixed maximum score and a
 * completion achievement, add up a region's score from a per-level score table, and map supported
 * languages to two-letter codes. Each switch throws an ArgumentException for an unlisted value, so
 * a new region or language must be added to every switch here.
 */
using UnityEngine;
using GaldeRex;
public static class GameHelper
{
   /// <summary>
   /// Ranges are inclusive and 20 levels wide, numbered from 0 in region order.
   /// </summary>
   public static (int, int) getFirstAndLastLevelOfRegion(this Regions _region)
   {
      switch (_region)
      {
         case Regions.MEADOW:
            return (0, 19);
         case Regions.WETLANDS:
            return (20, 39);
         case Regions.UNDERGROWTH:
            return (40, 59);
         case Regions.HARVEST:
            return (60, 79);
         case Regions.DUSK:
            return (80, 99);
         default:
            throw new System.ArgumentException($"Region {_region} is not set up in GameHelper.getFirstAndLastLevelOfRegion()");
      }
   }

   /// <summary>
   /// Fixed per-region values; they are not computed from any level data.
   /// </summary>
   public static int getMaxScore(this Regions _region)
   {
      switch (_region)
      {
         case Regions.MEADOW:
            return 89;
         case Regions.WETLANDS:
            return 90;
         case Regions.UNDERGROWTH:
            return 74;
         case Regions.HARVEST:
            return 70;
         case Regions.DUSK:
            return 60;
         default:
            throw new System.ArgumentException($"Region {_region} is not set up in GameHelper.getMaxScore()");
      }
   }


   /// <summary>
   /// Sums the stored scores of every level index in the region's inclusive range; levels with no
   /// entry add nothing, so Wetlands with scores of 3 and 2 for levels 20 and 21 only totals 5.
   /// </summary>
   public static int getRegionScore(this Regions _region, SerializableDictionary<int, int> _level_scores)
   {
      (int, int) first_and_last_level = _region.getFirstAndLastLevelOfRegion();
      int count = 0;
      for (int j = first_and_last_level.Item1; j <= first_and_last_level.Item2; j++)
      {
         count += _level_scores.ContainsKey(j) ? _level_scores[j] : 0;
      }
      return count;
   }

   public static Achievement getRegionAchievement(this Regions _region)
   {
      switch (_region)
      {
         case Regions.MEADOW:
            return Achievement.COMPLETE_REGION_1;
         case Regions.WETLANDS:
            return Achievement.COMPLETE_REGION_2;
         case Regions.UNDERGROWTH:
            return Achievement.COMPLETE_REGION_3;
         case Regions.HARVEST:
            return Achievement.COMPLETE_REGION_4;
         case Regions.DUSK:
            return Achievement.COMPLETE_REGION_5;
         default:
            throw new System.ArgumentException($"Region {_region} has not been set up in GameHelper.getRegionAchievement()");
      }
   }

   public static string getLanguageCode(this LanguagesSupported _lang)
   {
      switch (_lang)
      {
         case LanguagesSupported.ENGLISH:
            return "en";
         case LanguagesSupported.FRENCH:
            return "fr";
         default:
            throw new System.ArgumentException($"Language {_lang} has not been set up in GameHelper.getLanguageCode()");
      }
   }
}
