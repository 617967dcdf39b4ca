namespace Assets.Scripts.Utility
{
}
