using P31RestKit.API;
using P31RestKit;
using TOS.API.Response;

namespace TOS.API
{
}
