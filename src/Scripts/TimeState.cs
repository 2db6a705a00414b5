public enum TimeState
{
    Morning,
    Afternoon,
    Evening,
    Noon,
    Day,
    None
}
