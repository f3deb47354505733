using TOS.UI;
using UnityEngine;
using P31RestKit;
using TOS.API.Response;
using TOS.Manager;

namespace TOS.UI
{
}
