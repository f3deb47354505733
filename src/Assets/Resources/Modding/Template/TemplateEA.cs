/// <summary>
/// Enemy attribute that stores its enemy on activation and calls DeActivate when that enemy dies or
/// gameplay exits.
/// </summary>
public class TemplateEA : EnemyAttribute
{
    private EnemyInstance _enemyInstance;

    public TemplateEA()
	{
	}
	
	public override void Activate(EnemyInstance enemyInstance)
	{
        // Must be set before either event fires, since DeActivate reads it.
        _enemyInstance = enemyInstance;
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
	}
	
	public void DeActivate()
	{
		if (_enemyInstance.mData.haveEvolution)
		{
			return;
		}
	}
}
