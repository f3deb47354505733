using TOS.Model;

namespace TOS.API.Response
{
}
