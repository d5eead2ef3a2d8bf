/// <summary>
/// Dialog window ids of the tower-defence dragon notices. The values are free of the numeric ids
/// the code uses elsewhere.
/// </summary>
internal static class InformPanel
{
	internal const int eLifeBallonReference = 50601;
	internal const int eLifeBallonDropped = 50602;
}
