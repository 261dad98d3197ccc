namespace Calvavan
{
}
