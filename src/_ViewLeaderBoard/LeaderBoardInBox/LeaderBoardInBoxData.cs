/*
 * Holds one inbox gift row: sender UID, name, icon data, amount sent, remaining-time text, item id
 * and whether it has been collected. The list view changes isCollected in place to show claims
 * before the server confirms them.
 */
using UnityEngine;

public class LeaderBoardInBoxData
{
	public int									UID						            = -1;
	public string								timeLeft						    = string.Empty;
    public int                                  sendNum                             = 0;
    public string                               userName                            = string.Empty;
	public string								url									= string.Empty;
	public int									mainIconId						    = -1;
	public bool									isCollected							= false;
	public Texture2D							profilePicTexture					= null;
	public tk2dSpriteCollectionData             profileCollectionData				= null;

    public int                                  itemId                              = 0;

	/// <summary>
	/// Copies each argument as given; the profile texture and sprite data are filled in later.
	/// </summary>
	public void SetupUser(int UID, string userName, string url, int mainIconId, int sendNum, string timeLeft, int itemId, bool isCollected)
	{
		this.UID = UID;
		this.userName = userName;
		this.url = url;
		this.mainIconId = mainIconId;
		this.sendNum = sendNum;
		this.timeLeft = timeLeft;
		this.isCollected = isCollected;
        this.itemId = itemId;
    }
}
