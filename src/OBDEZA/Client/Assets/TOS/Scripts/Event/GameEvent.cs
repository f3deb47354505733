using P31RestKit;
using TOS.Model;
using TOS.Record;
using UnityEngine;
using MessageID = OBDEZA.MNotificationIndex;
using P31RestKit.API;
using TOS.API.Response;



namespace TOS.Event
{
}
