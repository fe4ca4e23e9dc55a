namespace TorroNia.ECS
{
}
