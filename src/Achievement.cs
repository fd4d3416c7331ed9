/*
 * Names the achievements: five region completions, scoring, custom level, bee and stacking goals.
 */
using UnityEngine;

public enum Achievement
{
    COMPLETE_REGION_1,
    COMPLETE_REGION_2,
    COMPLETE_REGION_3,
    COMPLETE_REGION_4,
    COMPLETE_REGION_5,
    COMPLETE_ALL_MAX_SCORE,
    BEAT_AUTHOR,
    BEAT_CUSTOM_LEVEL,
    MADE_CUSTOM_LEVEL,
    CLICKED_BEE,
    STACK_10
}
