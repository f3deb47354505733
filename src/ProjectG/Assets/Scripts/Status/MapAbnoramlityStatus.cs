// Ids of the floor abnormalities that stay on the player as statuses (PlayerData.HaveStatus).
public static class MapAbnoramlityStatus
{
	// the player takes no healing
	public const int NOTAKING = 900;
}
