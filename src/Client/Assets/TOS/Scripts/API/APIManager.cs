using P31RestKit;
using TOS.API.Response;

namespace TOS.API
{
}
