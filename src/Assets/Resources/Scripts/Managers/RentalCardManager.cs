/*
 * Tracks rented cards in the shared static rentalCardList. Each frame it shows a countdown badge
 * on every card whose expiry timestamp has not passed yet. It lives as a component on
 * MainController's root object. It registers with the update flag so that MainController calls
 * MUpdate, and it writes nothing to disk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using System.Runtime.Serialization.Json;

public class RentalCardManager : MonoBehaviour, IManager
{
    public static List<CardIcon> rentalCardList = new List<CardIcon>();
    
    private static RentalCardManager _instance = null;
    public static RentalCardManager GetInstance()
    {
        if (_instance != null)
            return _instance;

        // The component goes on MainController's own root object rather than on a new one, so
        // ReleaseInstance destroys only this component.
        GameObject go = MainController.GetInstance().GetRoot();
        go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;

        _instance = go.AddComponent<RentalCardManager>();
        _instance.Init();

        MainController.GetInstance().AddLogic(_instance);

        return _instance;
    }

    public static void ReleaseInstance()
    {
        Destroy(_instance);
        _instance = null;
    }

    public void Init()
    {

    }

    public void MUpdate(float deltaTime)
    {
        // Cards must not be added to or removed from rentalCardList during this loop, because
        // changing a List while enumerating it throws.
        foreach (CardIcon checkTimeCard in rentalCardList)
        {
            if (checkTimeCard.card.expireTimeStampInSec >= 0)
            {
                if (isCardInRental(checkTimeCard))
                {
                    setActiveAndBadgeIcon(checkTimeCard);
                }
            }            
        }
    }

    public void SaveAllToDisk()
    {

    }

    public void LoadAllFromDisk()
    {

    }

    /// <summary>
    /// Returning the update flag puts this manager into MainController's per-frame list as well as
    /// its save and load list.
    /// </summary>
    public MainController.Flag GetFlag()
    {
        return MainController.Flag.kFlag_UpdateLoop;
    }

    public Type ClassType()
    {
        return typeof(RentalCardManager);
    }

    public bool isCardInRental(CardIcon getCard)
    {
        if (getCard != null && getCard.card != null)
        {
            if (getCard.card.expireTimeStampInSec >= 0)
            {
                int curTimeStamp = Common.getTimeStamp();
                int endTimeStamp = getCard.card.expireTimeStampInSec;

                // A card counts as rented while its end stamp is at or after now; a negative stamp
                // never counts.
                if (endTimeStamp >= curTimeStamp)
                {
                    Debug.Log("This return true");
                    return true;
                }
            }
        }
        return false;
    }

    public void setActiveAndBadgeIcon(CardIcon getCard)
    {
        if (getCard != null && getCard.card != null)
        {
            int curTimeStamp = Common.getTimeStamp();
            int endTimeStamp = getCard.card.expireTimeStampInSec;
            // The remaining seconds go to the badge; for example, an end of 1000 and a current
            // time of 940 give 60.
            int remainTimeStamp = endTimeStamp - curTimeStamp;

            if (getCard.ExpireTimeBadge_GO != null)
            {
                getCard.ExpireTimeBadge_GO.SetBadge(remainTimeStamp);
                getCard.ExpireTimeBadge_GO.SetActive(true);
            }
            else
            {
                Debug.LogError("expire time stamp badge is null ");
            }
        }    
    }
}
