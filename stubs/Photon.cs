// Stand-in for Photon PUN, the players' network. This process is one player: an event whose receivers
// include the local player reaches the registered callbacks at once, as Photon's offline mode does;
// what goes only to others is written to the console. The host sets who the local player is and
// whether it is the master client.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Realtime
{
    public class Player
    {
        public Player(int actorNumber) => ActorNumber = actorNumber;
        public int ActorNumber { get; }
    }

    public enum ReceiverGroup { Others, All, MasterClient }

    public class RaiseEventOptions
    {
        public ReceiverGroup Receivers;
        public int[] TargetActors;
    }

    public interface IOnEventCallback
    {
        void OnEvent(EventData photonEvent);
    }
}

namespace ExitGames.Client.Photon
{
    public class EventData
    {
        public byte Code;
        public object CustomData;
        public int Sender;
    }

    public struct SendOptions
    {
        public static readonly SendOptions SendReliable = new();
    }
}

namespace Photon.Pun
{
    public enum RpcTarget { All, Others, MasterClient }

    public class PhotonView : MonoBehaviour
    {
        private static int _lastViewId;
        public int ViewID = ++_lastViewId;
        public Player Owner;

        /// <summary>Only calls to others are made here, so each is written to the console.</summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters) =>
            Console.WriteLine($"[Photon] RPC {methodName}({string.Join(", ", parameters)}) on view {ViewID} to {target}");

        public static PhotonView Find(int viewID) =>
            GameObject.All.Select(g => g.GetComponent<PhotonView>()).FirstOrDefault(view => view != null && view.ViewID == viewID);
    }

    public static class PhotonNetwork
    {
        private static readonly List<object> CallbackTargets = new();

        public static Player LocalPlayer = new(1);
        public static bool IsMasterClient = true;

        public static void AddCallbackTarget(object target) => CallbackTargets.Add(target);

        public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            int local = LocalPlayer.ActorNumber;
            var receivers = raiseEventOptions.Receivers;
            if (raiseEventOptions.TargetActors?.Contains(local) ?? receivers == ReceiverGroup.All || (receivers == ReceiverGroup.MasterClient && IsMasterClient))
                foreach (var target in CallbackTargets.OfType<IOnEventCallback>().ToArray())
                    target.OnEvent(new EventData { Code = eventCode, CustomData = eventContent, Sender = local });
            else
                Console.WriteLine($"[Photon] event {eventCode} from {local} to others");
            return true;
        }

        /// <summary>Makes the network object for a prefab: here every prefab is one of the game's
        /// grabbable objects, with a view owned by the local player.</summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
        {
            var gameObject = new GameObject(prefabName);
            gameObject.transform.position = position;
            gameObject.AddComponent<PhotonView>().Owner = LocalPlayer;
            gameObject.AddComponent<PhysGrabObject>();
            return gameObject;
        }

        public static void Destroy(GameObject targetGo) => UnityEngine.Object.Destroy(targetGo);
    }
}
