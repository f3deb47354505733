using UnityEngine;

#if FRONTEND_API
using TOS.API.Response.MockJSON;
#endif

namespace TOS.API.Response
{
}
