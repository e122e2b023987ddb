// Stand-in for the Photon game server client (PUN classic): an in-process game server with rooms,
// players and their properties, a master client, instantiated objects, RPCs and view
// serialization. Other devices are played by PhotonServer's remote calls, which the example's
// "remote" commands use.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>A missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object v; return TryGetValue(key, out v) ? v : null; }
            set { base[key] = value; }
        }
    }
}

namespace ExitGames.Client.Photon.Chat
{
    public enum CustomAuthenticationType : byte { Custom = 0, None = byte.MaxValue }

    public class AuthenticationValues
    {
        public string UserId;
        public CustomAuthenticationType AuthType;
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public class PhotonPlayer
{
    static int lastId;
    /// <summary>
    /// IDs come from a counter when the object is made; in PUN the server gives the actor number
    /// when the player joins a room.
    /// </summary>
    public int ID = ++lastId;
    public string NickName = "";
    public bool IsLocal;
    public ExitGames.Client.Photon.Hashtable CustomProperties = new ExitGames.Client.Photon.Hashtable();

    public bool IsMasterClient { get { Room r = PhotonServer.roomOf(this); return r != null && r.master == this; } }

    /// <summary>
    /// Merges the properties only here and raises no change callback, unlike PUN, which sends them
    /// through the server to every client.
    /// </summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable props)
    {
        foreach (KeyValuePair<object, object> p in props) CustomProperties[p.Key] = p.Value;
    }

    public override string ToString() { return "#" + ID + " '" + NickName + "'"; }
}

public class RoomInfo
{
    public string Name;
    public bool IsOpen = true;
    public bool IsVisible = true;
    public byte MaxPlayers;
    public ExitGames.Client.Photon.Hashtable CustomProperties = new ExitGames.Client.Photon.Hashtable();
}

public class Room : RoomInfo
{
    internal List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal PhotonPlayer master;
    /// <summary>Dice of the room's players, built on a client that joins later.</summary>
    internal List<PhotonServer.Instantiation> instantiated = new List<PhotonServer.Instantiation>();

    /// <summary>
    /// As for players: a local merge, no callback, and no other client is told.
    /// </summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable props)
    {
        foreach (KeyValuePair<object, object> p in props) CustomProperties[p.Key] = p.Value;
    }
}

public class RoomOptions
{
    public bool IsVisible = true;
    public bool IsOpen = true;
    public byte MaxPlayers;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

/// <summary>
/// Carries nothing, unlike PUN, where it gives the sender, the view and a timestamp.
/// </summary>
public class PhotonMessageInfo { }

public class PhotonStream
{
    Queue<object> data;
    public bool isWriting { get; private set; }
    internal List<object> written = new List<object>();
    internal PhotonStream(bool writing, IEnumerable<object> incoming)
    {
        isWriting = writing;
        data = new Queue<object>(incoming ?? new object[0]);
    }
    public void SendNext(object o) { written.Add(o); }
    public object ReceiveNext() { return data.Dequeue(); }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    public object[] instantiationData;
    /// <summary>Null for a scene view, which the master client controls.</summary>
    public PhotonPlayer owner;
    public List<Component> ObservedComponents = new List<Component>();
    internal Queue<object[]> incoming = new Queue<object[]>();

    public bool isMine { get { return owner == null ? PhotonNetwork.isMasterClient : owner.IsLocal; } }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        // RPCs run only on this device. Calls to Others reach no one, and a MasterClient call from
        // a non-master is dropped, where PUN sends both to other clients. Buffered and via-server
        // targets run at once, and nothing is buffered.
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) return;
        if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient) return;
        runRpc(methodName, parameters);
    }

    internal void runRpc(string methodName, object[] parameters)
    {
        foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
            Engine.send(mb, methodName, parameters);
    }
}

public class NetworkingPeer
{
    /// <summary>
    /// Sends nothing and always returns true; in PUN this sends the queued commands to the server.
    /// </summary>
    public bool SendOutgoingCommands() { return true; }
}

public static class PhotonNetwork
{
    public static PhotonPlayer player = new PhotonPlayer { IsLocal = true };
    public static NetworkingPeer networkingPeer = new NetworkingPeer();
    public static bool connected;
    public static bool inRoom { get { return room != null; } }
    public static Room room { get { return PhotonServer.roomOf(player); } }
    public static bool isMasterClient { get { return player.IsMasterClient; } }
    public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : room.players.ToArray(); } }

    /// <summary>Connects and, a frame later, joins the lobby; with the network off the connection fails.</summary>
    public static bool ConnectUsingSettings(string version)
    {
        // The version argument is ignored here; PUN uses it to keep players of different game
        // versions apart.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PhotonServer.later(() => Engine.sendToAll("OnFailedToConnectToPhoton"));
            return false;
        }
        connected = true;
        PhotonServer.later(() => { if (connected) Engine.sendToAll("OnJoinedLobby"); });
        return true;
    }

    public static void Disconnect()
    {
        if (room != null) PhotonServer.leave(player);
        connected = false;
    }

    public static bool LeaveRoom()
    {
        if (room == null) return false;
        PhotonServer.leave(player);
        PhotonServer.later(() => Engine.sendToAll("OnLeftRoom"));
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions options, TypedLobby lobby)
    {
        if (!connected) return false;
        if (PhotonServer.rooms.ContainsKey(roomName))
        {
            PhotonServer.later(() => Engine.sendToAll("OnPhotonCreateRoomFailed", (object)new object[] { (short)32766, "A game with the specified id already exist." }));
            return true;
        }
        PhotonServer.create(roomName, options, player);
        PhotonServer.later(() => Engine.sendToAll("OnJoinedRoom"));
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!connected) return false;
        string error = PhotonServer.join(roomName, player);
        if (error != null)
        {
            short code = (short)(error == "Game does not exist" ? 32758 : error == "Game closed" ? 32764 : 32765);
            PhotonServer.later(() => Engine.sendToAll("OnPhotonJoinRoomFailed", (object)new object[] { code, error }));
            return true;
        }
        PhotonServer.later(() => { PhotonServer.buildBuffered(); Engine.sendToAll("OnJoinedRoom"); });
        return true;
    }

    public static RoomInfo[] GetRoomList()
    {
        return PhotonServer.rooms.Values.Where(r => r.IsVisible).ToArray();
    }

    /// <summary>
    /// The group argument is ignored here; in PUN it picks an interest group.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        PhotonServer.Instantiation i = new PhotonServer.Instantiation { prefab = prefabName, position = position, rotation = rotation, data = data, owner = player };
        room.instantiated.Add(i);
        return PhotonServer.build(i);
    }
}

/// <summary>The in-process game server, and the other devices that the example plays.</summary>
public static class PhotonServer
{
    public class Instantiation
    {
        public string prefab;
        public Vector3 position;
        public Quaternion rotation;
        public object[] data;
        public PhotonPlayer owner;
        public GameObject built;
    }

    internal static Dictionary<string, Room> rooms = new Dictionary<string, Room>();
    static List<Action> queued = new List<Action>();
    static List<PhotonPlayer> remotes = new List<PhotonPlayer>();
    static int lastViewId = 1000;

    static PhotonServer() { Engine.beforeFrame += frame; }

    /// <summary>Forgets rooms and remote players (between tests).</summary>
    public static void reset()
    {
        rooms.Clear();
        queued.Clear();
        remotes.Clear();
        PhotonNetwork.connected = false;
        PhotonNetwork.player.CustomProperties.Clear();
    }

    internal static void later(Action a) { queued.Add(a); }

    internal static Room roomOf(PhotonPlayer p) { return rooms.Values.FirstOrDefault(r => r.players.Contains(p)); }

    static void frame()
    {
        List<Action> now = queued.ToList();
        queued.Clear();
        foreach (Action a in now) a();
        if (PhotonNetwork.room == null) return;
        foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
        {
            if (view.isMine) serialize(view, true, null);
            else if (view.incoming.Count > 0) serialize(view, false, view.incoming.Dequeue());
        }
    }

    static void serialize(PhotonView view, bool writing, object[] data)
    {
        foreach (Component c in view.ObservedComponents)
            if (c != null) Engine.send(c, "OnPhotonSerializeView", new PhotonStream(writing, data), new PhotonMessageInfo());
    }

    internal static Room create(string name, RoomOptions options, PhotonPlayer creator)
    {
        Room r = new Room { Name = name, IsOpen = options.IsOpen, IsVisible = options.IsVisible, MaxPlayers = options.MaxPlayers, master = creator };
        r.players.Add(creator);
        rooms[name] = r;
        return r;
    }

    internal static string join(string name, PhotonPlayer p)
    {
        Room r;
        if (!rooms.TryGetValue(name, out r)) return "Game does not exist";
        if (!r.IsOpen) return "Game closed";
        if (r.MaxPlayers > 0 && r.players.Count >= r.MaxPlayers) return "Game full";
        r.players.Add(p);
        return null;
    }

    /// <summary>A player leaves: its objects go, the master may switch, and the others hear of it.</summary>
    internal static void leave(PhotonPlayer p)
    {
        Room r = roomOf(p);
        r.players.Remove(p);
        foreach (Instantiation i in r.instantiated.Where(i => i.owner == p).ToList())
        {
            r.instantiated.Remove(i);
            if (i.built != null) UnityEngine.Object.Destroy(i.built);
        }
        if (r.players.Count == 0)
        {
            rooms.Remove(r.Name);
            if (p.IsLocal) clearLocalObjects(r);
            return;
        }
        bool masterLeft = r.master == p;
        if (masterLeft) r.master = r.players.OrderBy(x => x.ID).First();
        if (p.IsLocal)
        {
            clearLocalObjects(r);
            return;
        }
        if (r.players.Contains(PhotonNetwork.player))
        {
            Engine.sendToAll("OnPhotonPlayerDisconnected", p);
            if (masterLeft) Engine.sendToAll("OnMasterClientSwitched");
        }
    }

    /// <summary>Leaving a room removes every networked object it built here.</summary>
    static void clearLocalObjects(Room r)
    {
        foreach (Instantiation i in r.instantiated)
        {
            if (i.built != null) UnityEngine.Object.Destroy(i.built);
            i.built = null;
        }
    }

    internal static GameObject build(Instantiation i)
    {
        GameObject go = null;
        Engine.build(() =>
        {
            go = (GameObject)Resources.Load(i.prefab);
            go.name = i.prefab + "(Clone)";
            go.transform.position = i.position;
            go.transform.rotation = i.rotation;
            if (go.GetComponent<PhotonView>() == null) go.AddComponent<PhotonView>();
            // Every view of the prefab, its children's too, is the instantiating player's.
            foreach (PhotonView view in viewsIn(go))
            {
                view.viewID = ++lastViewId;
                view.owner = i.owner;
                view.instantiationData = i.data;
            }
            if (!i.owner.IsLocal) go.name = i.owner.NickName;
        });
        i.built = go;
        return go;
    }

    static List<PhotonView> viewsIn(GameObject go)
    {
        List<PhotonView> list = new List<PhotonView>(go.GetComponents<PhotonView>());
        foreach (Transform child in go.transform) list.AddRange(viewsIn(child.gameObject));
        return list;
    }

    /// <summary>On joining, the dice of the players already there are built.</summary>
    internal static void buildBuffered()
    {
        foreach (Instantiation i in PhotonNetwork.room.instantiated)
            if (i.built == null) build(i);
    }

    /// <summary>The remote player of that name, one in this device's room first.</summary>
    static PhotonPlayer remote(string name)
    {
        PhotonPlayer p = remotes.Where(r => r.NickName == name).OrderBy(r => roomOf(r) != null && roomOf(r) == PhotonNetwork.room ? 0 : 1).FirstOrDefault();
        if (p == null) Engine.print("no remote player " + name);
        return p;
    }

    /// <summary>A seated player: its properties, the room's colour-to-name entry and its dice, at the seat's spawn place.</summary>
    static void seat(Room r, PhotonPlayer p, string colour, int position, Vector3 place)
    {
        p.CustomProperties["position"] = position;
        p.CustomProperties["color"] = colour;
        p.CustomProperties["name"] = p.NickName;
        p.CustomProperties["roomleft"] = false;
        r.CustomProperties[colour] = p.NickName;
        Instantiation i = new Instantiation { prefab = "dice", position = place, rotation = Quaternion.identity, data = new object[] { "" + position, colour }, owner = p };
        r.instantiated.Add(i);
        if (r.players.Contains(PhotonNetwork.player))
        {
            build(i);
            sceneRpc("setGotiImages");
        }
    }

    static void sceneRpc(string method)
    {
        foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
            if (view.owner == null) view.runRpc(method, new object[0]);
    }

    public static void remoteCreate(string roomName, string name, string colour, int position, Vector3 place)
    {
        PhotonPlayer p = new PhotonPlayer { NickName = name };
        if (rooms.ContainsKey(roomName)) { Engine.print("room " + roomName + " exists"); return; }
        remotes.Add(p);
        Room r = create(roomName, new RoomOptions { IsVisible = true, MaxPlayers = 4 }, p);
        seat(r, p, colour, position, place);
    }

    /// <summary>A remote player joins the room that this device is in.</summary>
    public static void remoteJoin(string name, string colour, int position, Vector3 place)
    {
        Room r = PhotonNetwork.room;
        if (r == null) { Engine.print("not in a room"); return; }
        PhotonPlayer p = new PhotonPlayer { NickName = name };
        string error = join(r.Name, p);
        if (error != null) { Engine.print(error); return; }
        remotes.Add(p);
        seat(r, p, colour, position, place);
    }

    static PhotonView diceOf(PhotonPlayer p)
    {
        Room r = roomOf(p);
        Instantiation i = r == null ? null : r.instantiated.FirstOrDefault(x => x.owner == p && x.built != null);
        return i == null ? null : i.built.GetComponent<PhotonView>();
    }

    public static void remoteRoll(string name, int number)
    {
        PhotonPlayer p = remote(name);
        PhotonView view = p == null ? null : diceOf(p);
        if (view != null) view.runRpc("Rpc_getTouchPosition", new object[] { number });
    }

    /// <summary>The remote player taps a goti; steps is its dice's value.</summary>
    public static void remoteMove(string name, string goti, int steps)
    {
        PhotonPlayer p = remote(name);
        PhotonView view = p == null ? null : diceOf(p);
        if (view != null) view.runRpc("Rpc_assignSteps", new object[] { goti, steps });
    }

    /// <summary>The dice that a remote player instantiated, as built here.</summary>
    public static GameObject remoteDice(string name)
    {
        PhotonPlayer p = remote(name);
        PhotonView view = p == null ? null : diceOf(p);
        return view == null ? null : view.gameObject;
    }

    /// <summary>The remote master starts the game: the room closes and gameStarted is serialized to this device.</summary>
    public static void remoteStart()
    {
        Room r = PhotonNetwork.room;
        if (r == null || r.master.IsLocal) { Engine.print("no remote master"); return; }
        r.IsOpen = false;
        foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
            if (view.owner == null) view.incoming.Enqueue(new object[] { true });
    }

    public static void remoteLeave(string name)
    {
        PhotonPlayer p = remote(name);
        if (p == null || roomOf(p) == null) return;
        p.CustomProperties["roomleft"] = true;
        leave(p);
        remotes.Remove(p);
    }
}
