// Status groupings (Status.grouping): two statuses of one group cannot stand together.
public static class StackGroupIdx
{
	public const int StackGroupIdx22 = 22;
	public const int StackGroupIdx24 = 24;
	public const int StackGroupIdx25 = 25;
	public const int StackGroupIdx26 = 26;
	public const int StackGroupIdx27 = 27;
	public const int StackGroupIdx28 = 28;
	public const int StackGroupIdx30 = 30;
}
