/*
 * Finds the first game room among those the SmartFox client has joined, or returns null when there
 * is no client or no such room.
 */
using UnityEngine;
using Sfs2X.Entities;

public class RoomService : Singleton<RoomService>
{	

	public RoomService()
	{
	}

	public Room FindGameRoomSelf()
	{
		if (Singleton<Server>.Instance.SmartFox == null)
		{
			return null;
		}
		var joinedRooms = Singleton<Server>.Instance.SmartFox.JoinedRooms;
		foreach (var room in joinedRooms)
		{
			if (room.IsGame)
			{
				return room;
			}
		}
		return null;
	}
}
