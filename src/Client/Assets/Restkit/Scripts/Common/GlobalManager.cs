using P31RestKit;
using TOS.API.Response;
using TOS.Manager;
using TOS.UI;
using UnityEngine;

#if ENABLE_FIREBASE
using Firebase.Analytics;
#endif

namespace P31RestKit
{
}
