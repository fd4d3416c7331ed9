using com.rlabrecque.steamworks.net;
using GaldeRex.Extensions;
using Steamworks;
using UnityEngine;

public class WorkshopHandler : MonoBehaviour
{
    
}
