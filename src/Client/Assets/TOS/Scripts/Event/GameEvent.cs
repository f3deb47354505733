using P31RestKit;
using UnityEngine;
using MessageID = OBDEZA.MNotificationIndex;
using TOS.API.Response;



namespace TOS.Event
{
}
