/** Base of the achievement services' wrappers (Google Play Games) that AchievementsManager reports to.
*/
public abstract class AchievementsAdapterBase
{
	public virtual string AdapterName { get { return string.Empty; } }

	public virtual void init()
	{
	}

	// Reports progress (new_amount out of target_amount) on the named achievement.
	public abstract void update_achievement_progress(string achievement_name, float target_amount, float new_amount);

	// Unlocks the named achievement.
	public abstract void complete_achievement(string achievement_name, float target_amount);

	// Opens the service's achievements screen.
	public abstract void show_achievements();
}
