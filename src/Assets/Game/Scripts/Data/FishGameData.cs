/*
 * Empty type, used here as the data type argument of HyperGame for the fish game.
 */
namespace Assets.Game.Scripts.Data {
	public class FishGameData
	{
	}
}
