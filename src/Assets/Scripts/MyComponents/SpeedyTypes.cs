public enum SpeedyTypes
{
}
