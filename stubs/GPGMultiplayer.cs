// Stand-in for the Google Play Games plug-in's GPGMultiplayer (real-time multiplayer): one room, one other player.
// The other player is played from the host: PeerJoin / PeerInvite / PeerLeave / PeerSend (the start's `peer`
// command calls PeerSend). Each call the game makes is reported.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GPGMultiplayerParticipant
{
	public string participantId;
	public string displayName;

	public GPGMultiplayerParticipant(string participantId, string displayName)
	{
		this.participantId = participantId;
		this.displayName = displayName;
	}
}

public static class GPGMultiplayer
{
	// the room is connected (true) or could not be made (false)
	public static event Action<bool> OnRoomConnected;
	// a participant (its id) left the room
	public static event Action<string> OnParticipantLeft;
	// a message (sender's participant id, text) from the other player
	public static event Action<string, string> OnRealTimeMessageReceived;
	// an invitation (the inviter's display name) came in
	public static event Action<string> OnInvitationReceived;
	// the invitation inbox closed: an invitation accepted (true) or none (false)
	public static event Action<bool> OnInvitationInboxCompleted;

	static bool isWaitingForPeer;
	static bool isInRoom;
	static string myParticipantId = string.Empty;
	static GPGMultiplayerParticipant peer;
	static string peerSearching;
	static string pendingInviter;

	// Host side: no room, no other player, no invitation (the game's subscriptions stay).
	public static void Reset()
	{
		isWaitingForPeer = false;
		isInRoom = false;
		myParticipantId = string.Empty;
		peer = null;
		peerSearching = null;
		pendingInviter = null;
	}

	// ---------------- what the game calls ----------------

	public static void startQuickMatch(int minAutoMatchPlayers, int maxAutoMatchPlayers)
	{
		StandInLog.Report("GPGMultiplayer.startQuickMatch(" + minAutoMatchPlayers + "," + maxAutoMatchPlayers + ")");
		createRoom();
	}

	public static void showPlayerSelector(int minPlayers, int maxPlayers)
	{
		StandInLog.Report("GPGMultiplayer.showPlayerSelector(" + minPlayers + "," + maxPlayers + ")");
		createRoom();
	}

	// accepts the pending invitation, if any: the inviter made the room, so he is its first participant
	public static void showInvitationInbox()
	{
		StandInLog.Report("GPGMultiplayer.showInvitationInbox()");
		if (pendingInviter == null)
		{
			if (OnInvitationInboxCompleted != null) OnInvitationInboxCompleted(false);
			return;
		}
		string inviter = pendingInviter;
		pendingInviter = null;
		isWaitingForPeer = false;
		myParticipantId = "p_2";
		peer = new GPGMultiplayerParticipant("p_1", inviter);
		if (OnInvitationInboxCompleted != null) OnInvitationInboxCompleted(true);
		connect();
	}

	public static void leaveRoom()
	{
		StandInLog.Report("GPGMultiplayer.leaveRoom()");
		isWaitingForPeer = false;
		isInRoom = false;
		peer = null;
	}

	public static void sendReliableRealtimeMessage(string participantId, string message)
	{
		StandInLog.Report("GPGMultiplayer.sendReliableRealtimeMessage(" + message + ")");
	}

	public static void sendUnreliableRealtimeMessage(string participantId, string message)
	{
		StandInLog.Report("GPGMultiplayer.sendUnreliableRealtimeMessage(" + message + ")");
	}

	public static string getCurrentPlayerParticipantId()
	{
		return myParticipantId;
	}

	public static List<GPGMultiplayerParticipant> getParticipants()
	{
		List<GPGMultiplayerParticipant> participants = new List<GPGMultiplayerParticipant>();
		if (isInRoom)
		{
			participants.Add(new GPGMultiplayerParticipant(myParticipantId, PlayGameServices.PLAYER_NAME));
			if (peer != null) participants.Add(peer);
		}
		return participants;
	}

	// ---------------- host side: the other player ----------------

	// The other player joins the room the game is making (quick match or invited friend); if the game makes
	// none yet, he joins the next one. The game made the room, so it is its first participant.
	public static void PeerJoin(string displayName)
	{
		peerSearching = displayName;
		if (isWaitingForPeer)
		{
			joinSearchingPeer();
		}
	}

	// The other player invites the game's player (he will make the room).
	public static void PeerInvite(string displayName)
	{
		pendingInviter = displayName;
		if (OnInvitationReceived != null) OnInvitationReceived(displayName);
	}

	// The other player leaves the room.
	public static void PeerLeave()
	{
		peerSearching = null;
		if (isInRoom && peer != null)
		{
			string id = peer.participantId;
			peer = null;
			if (OnParticipantLeft != null) OnParticipantLeft(id);
		}
	}

	// A message from the other player. Besides the game's own messages, "JOIN <name>", "INVITE <name>" and
	// "LEAVE" play PeerJoin, PeerInvite and PeerLeave (the start's `peer` command has only this entry).
	public static void PeerSend(string message)
	{
		message = message.Trim();
		if (message.StartsWith("JOIN"))
		{
			PeerJoin(nameOf(message, "JOIN"));
			return;
		}
		if (message.StartsWith("INVITE"))
		{
			PeerInvite(nameOf(message, "INVITE"));
			return;
		}
		if (message == "LEAVE")
		{
			PeerLeave();
			return;
		}
		if (isInRoom && peer != null && OnRealTimeMessageReceived != null)
		{
			OnRealTimeMessageReceived(peer.participantId, message);
		}
	}

	static string nameOf(string message, string word)
	{
		string name = message.Substring(word.Length).Trim();
		return name.Length > 0 ? name : "Opponent";
	}

	static void createRoom()
	{
		isInRoom = false;
		peer = null;
		isWaitingForPeer = true;
		myParticipantId = "p_1";
		if (peerSearching != null)
		{
			joinSearchingPeer();
		}
	}

	static void joinSearchingPeer()
	{
		isWaitingForPeer = false;
		peer = new GPGMultiplayerParticipant("p_2", peerSearching);
		peerSearching = null;
		connect();
	}

	static void connect()
	{
		isInRoom = true;
		if (OnRoomConnected != null) OnRoomConnected(true);
	}
}
