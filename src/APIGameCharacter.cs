/*
 * Builds the game-character requests. Every argument goes into the URL path, and none of them
 * sends form parameters.
 */
using System;

public class APIGameCharacter {

	public static string MODULE = ServerDef.HOST + "/api/gamecharacters/";

	public static ValderixRequest GetCharacters()
	{
		return new ValderixRequest(MODULE + "characters", null);
	}

	public static ValderixRequest ChooseCharacter(String id)
	{
		return new ValderixRequest(MODULE + "choose_character/" + id, null);
	}

	public static ValderixRequest JoinGroup(String classCode, String seatNumber)
	{
		// A null or empty seat number is sent as -1, so JoinGroup("A1", "") builds
		// join_group/A1/-1.
		if (seatNumber != null && seatNumber != String.Empty)
			return new ValderixRequest(MODULE + "join_group/" + classCode + "/" + seatNumber, null);
		else
			return new ValderixRequest(MODULE + "join_group/" + classCode + "/-1", null);
	}

	public static ValderixRequest GetJoinedGroups()
	{
		return new ValderixRequest(MODULE + "joined_groups", null);
	}

}
