namespace TOS.API.Response
{
}
