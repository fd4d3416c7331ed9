/*
 * Empty MonoBehaviour, referenced from SteamHandler's serialized workshop field.
 */
using static GaldeRex.Extensions;
using UnityEngine;

public class WorkshopHandler : MonoBehaviour
{
    
}
