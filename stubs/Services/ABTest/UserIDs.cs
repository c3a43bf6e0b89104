// Stand-in for the A/B framework's user-id choice: the order of id kinds tried when naming the
// player to the services (the game sets it to the Facebook id).
namespace DalraTec.ABTest {
	public static class UserIDs {
		public static UserIDType[] default_id_waterfall = new UserIDType[0];
	}
}
