/*
 * Defines the observer callback and the IDs it receives. An observer gets one MNotificationIndex,
 * plus a sender and a payload that both default to null.
 */
using UnityEngine;
using MessageID = OBDEZA.MNotificationIndex;

namespace OBDEZA
{
    public interface IMNotificationObserver
    {
        /// <summary>
        /// Implementers must accept null for sender and userInfo, because callers may leave both
        /// out.
        /// </summary>
        void HandleNotification(MNotificationIndex notificationID, object sender = null, object userInfo = null);
    }

    public enum MNotificationIndex
    {
        GamePlay_EnterGame = 0,
        GamePlay_ExitGame,
        TOS_RankingList_Updated,
        TOS_RankingList_UpdateFailed,
        TOS_InboxList_Updated,
        TOS_InboxList_UpdateFailed,
        TOS_FriendList_Updated,
        TOS_FriendList_UpdateFailed,
        TOS_FriendList_Modified,
        GameFlow_API_UserLoginCompleted,
        GameFlow_Enter_WorldMap,
        GameFlow_Exit_WorldMap,
        GameSetting_Updated,
        ViewFlow_View_OnEnter,
        SN_IconDownloadCompleted,
        Common_ImageDownloadCompleted,
        /// <summary>
        /// COUNT equals 16, one past the last real ID, because the values run from 0 to 15 with no
        /// gaps. New IDs must go above it to keep that.
        /// </summary>
        COUNT
    }
}
