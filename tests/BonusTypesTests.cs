using Xunit;

// The upgrade levels behind the prize-tier bonuses (BonusTypes.cs, first commit).
public class BonusTypesTests
{
	[Fact]
	public void level_picks_its_value_from_the_lookup_table_and_stops_past_its_end()
	{
		Bonus<int> bonus = new Bonus<int>("TestBonus");
		bonus.LookupTable = new int[] { 5, 7, 9 };
		int changes = 0;
		bonus.on_level_changed_event += delegate(int level) { changes++; };

		bonus.Level = 2;
		Assert.Equal(9, bonus.Value);
		Assert.Equal(1, changes);

		bonus.Level = 3;
		Assert.Equal(9, bonus.Value);
		Assert.Equal(1, changes);
	}
}
