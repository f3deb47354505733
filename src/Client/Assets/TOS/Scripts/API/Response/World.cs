
namespace TOS.API.Response
{
}
