namespace TOS.API
{
}
