namespace Helpers
{
}
