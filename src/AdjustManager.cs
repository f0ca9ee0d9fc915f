/*
 * Game code reports analytics events here through the static Instance, set in Awake, which stays
 * null until this component has woken. Each method only writes the event name and its arguments to
 * the Unity console, joined by spaces in the order the method takes them. No state is kept apart
 * from the singleton reference.
 */
using UnityEngine;

/// <summary>
/// Adjust 打点：each event only writes one line to the console.
/// </summary>
public class AdjustManager : MonoBehaviour
{
    private static AdjustManager instance;
    public static AdjustManager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        // A later copy's Awake replaces the instance, so the last one to wake is the one callers
        // reach.
        instance = this;
    }

    public void AdJustEvent_AdClick(string place)
    {
        Debug.Log("AdJustEvent_AdClick " + place);
    }

    public void AdJustEvent_AdShow(string place)
    {
        Debug.Log("AdJustEvent_AdShow " + place);
    }

    public void AdJustEvent_GetStar(int number, string place)
    {
        // GetStar puts the number before the place, and UseStar below puts the place first, so
        // GetStar(5, "bank") logs "AdJustEvent_GetStar 5 bank".
        Debug.Log("AdJustEvent_GetStar " + number + " " + place);
    }

    public void AdJustEvent_UseStar(string place, int number)
    {
        Debug.Log("AdJustEvent_UseStar " + place + " " + number);
    }

    public void AdJustEvent_FortLevel(int level)
    {
        Debug.Log("AdJustEvent_FortLevel " + level);
    }

    public void AdJustEvent_RankLevel(int rank)
    {
        Debug.Log("AdJustEvent_RankLevel " + rank);
    }

    public void AdJustEvent_DownRankLevel(int rank)
    {
        Debug.Log("AdJustEvent_DownRankLevel " + rank);
    }

    public void AdJustEvent_CheckIn(int day, string doubled)
    {
        Debug.Log("AdJustEvent_CheckIn " + day + " " + doubled);
    }

    public void AdJustEvent_OfflineReward(string way)
    {
        Debug.Log("AdJustEvent_OfflineReward " + way);
    }

    public void AdJustEvent_Challenge(string level, string result)
    {
        Debug.Log("AdJustEvent_Challenge " + level + " " + result);
    }

    /// <summary>
    /// All three battle values arrive as strings and are logged as given.
    /// </summary>
    public void AdJustEvent_Battle(string fortLevel, string integral, string result)
    {
        Debug.Log("AdJustEvent_Battle " + fortLevel + " " + integral + " " + result);
    }

    public void AdJustEvent_AtkCard(int level)
    {
        Debug.Log("AdJustEvent_AtkCard " + level);
    }

    public void AdJustEvent_SaleCard(int level)
    {
        Debug.Log("AdJustEvent_SaleCard " + level);
    }
}
