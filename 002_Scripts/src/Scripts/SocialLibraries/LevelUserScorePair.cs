/** One entry of a level's leaderboard: a player and the score posted for the level.
*/
public class LevelUserScorePair
{
}
