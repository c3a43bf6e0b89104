// Stand-in for the A/B framework's kinds of user id.
namespace DalraTec.ABTest {
	public enum UserIDType {
		Facebook
	}
}
