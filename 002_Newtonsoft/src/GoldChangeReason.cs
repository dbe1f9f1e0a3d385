/// <summary>
/// Reasons of gold and diamond changes, reported by name.
/// </summary>
public enum GoldChangeReason
{
    DailyReward,
}
