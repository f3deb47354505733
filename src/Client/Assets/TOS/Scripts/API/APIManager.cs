using P31RestKit.API;
using P31RestKit;
using TOS.API.Response;
using TOS.Model;
using TOS.API.Request;

namespace TOS.API
{
}
