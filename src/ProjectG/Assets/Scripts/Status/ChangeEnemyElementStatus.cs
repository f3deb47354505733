// Enemy status: the enemy takes the given element for the given number of rounds.
public class ChangeEnemyElementStatus : EnemyStatus
{
	/// <summary>
	/// Indexed directly by _element; the first and last entries have no icon.
	/// </summary>
	static IconIndex[] elementIcon = new IconIndex[] {IconIndex.NONE, IconIndex.ICON034, IconIndex.ICON033, IconIndex.ICON035, IconIndex.ICON032, IconIndex.ICON036, IconIndex.NONE};
	protected int _element;
	protected EnemyInstance _enemyInstance;
	/// <summary>
	/// The element in force before this status, written back by DeActivate.
	/// </summary>
	int oldElement;

	public ChangeEnemyElementStatus(int[] saveArray, ref int saveArrayCounter)
	{
		_element = saveArray[saveArrayCounter++];
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_enemyInstance = enemyInstance;
		iconIndex = elementIcon[_element];
		grouping = 46;
		oldElement = enemyInstance.mData.mElement;
		enemyInstance.mData.mElement = _element;
		// While this is set, ThreeElementsAttribute stops stepping the enemy's element.
		enemyInstance.haveChangeElementStatus = true;
	}

	public override void DeActivate()
	{
		_enemyInstance.mData.mElement = oldElement;
		_enemyInstance.haveChangeElementStatus = false;
	}

	public override EnemyStatus New()
	{
		// A shallow copy: the clone shares field values until its own Activate sets them.
		return (EnemyStatus)MemberwiseClone();
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 16;
		SaveElementTurnAndId(saveArray, ref saveArrayCounter);
	}

	/// <summary>
	/// Written after the caller's type tag, in the order the constructor reads them.
	/// </summary>
	protected void SaveElementTurnAndId(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = _element;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
