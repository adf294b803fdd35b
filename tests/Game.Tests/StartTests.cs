using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void NoStoredUserGoesToSignIn()
	{
		Assert.Equal("SignIn", Launch());
	}
}
