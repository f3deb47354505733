// Two enemy attributes at once, given by their indexes in EnemyAttribute.initEnemyAttribute.
public class DoubleEnemyAttributeEA : EnemyAttribute
{
	EnemyAttribute _first;
	EnemyAttribute _second;

	public DoubleEnemyAttributeEA(int first, int second)
	{
		// initEnemyAttribute is indexed like an array of factories, so each part gets a fresh
		// instance of its own.
		_first = initEnemyAttribute[first]();
		_second = initEnemyAttribute[second]();
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		_first.Activate(enemyInstance);
		_second.Activate(enemyInstance);
	}

	public override void DeActivate(ref bool skipEnd)
	{
		// Both parts share the same skipEnd.
		_first.DeActivate(ref skipEnd);
		_second.DeActivate(ref skipEnd);
	}

	public override void ActivateForOther()
	{
		_first.ActivateForOther();
		_second.ActivateForOther();
	}

	// each part's save, length first, behind the total length
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Keeps one slot for the total length and fills it in once both parts have written their
		// data.
		int start = saveArrayCounter++;
		_first.Save(saveArray, ref saveArrayCounter);
		_second.Save(saveArray, ref saveArrayCounter);
		saveArray[start] = saveArrayCounter - start - 1;
	}

	public override void Load(int[] saveArray)
	{
		_first.Load(Part(saveArray, 0));
		// The array given to Load starts at the first part's length. For example, 1,5,1,0 gives
		// the first part [5], and the second part's length is read at index 1+1=2, which gives
		// [0].
		_second.Load(Part(saveArray, saveArray == null ? 0 : saveArray[0] + 1));
	}

	static int[] Part(int[] saveArray, int start)
	{
		// A part with a length of 0 gets null, which the shown Load methods treat as having no
		// saved state.
		if (saveArray == null || saveArray[start] == 0)
		{
			return null;
		}
		int[] part = new int[saveArray[start]];
		System.Array.Copy(saveArray, start + 1, part, 0, part.Length);
		return part;
	}
}
