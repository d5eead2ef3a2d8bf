/// <summary>
/// Locale text ids of the treasury prize lines. The values are free of the numeric ids the code uses
/// elsewhere.
/// </summary>
internal static class Tid
{
	internal const int prev_month_prize = 50301;
	internal const int cur_month_prize = 50302;
}
