// Stand-in for Photon PUN's PhotonPlayer and Room (Photon's cloud is not available here): the local
// player and the room it created on the local stand-in server; custom properties set are read back.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
	public readonly bool isLocal;
	public string name;
	public Hashtable customProperties { get; private set; }

	internal PhotonPlayer(bool isLocal, string name)
	{
		this.isLocal = isLocal;
		this.name = name;
		customProperties = new Hashtable();
	}

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		customProperties.Merge(propertiesToSet);
	}

	public override string ToString()
	{
		return "'" + name + "'" + (isLocal ? " (local)" : "");
	}
}

public class Room
{
	public bool open;
	public bool visible;
	public Hashtable customProperties { get; private set; }

	internal Room(RoomOptions options)
	{
		customProperties = new Hashtable();
		open = options == null || options.isOpen;
		visible = options == null || options.isVisible;
		if (options != null && options.customRoomProperties != null) customProperties.Merge(options.customRoomProperties);
	}

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		customProperties.Merge(propertiesToSet);
	}
}

public class RoomOptions
{
	public bool isVisible = true;
	public bool isOpen = true;
	public int maxPlayers;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class TypedLobby
{
}
