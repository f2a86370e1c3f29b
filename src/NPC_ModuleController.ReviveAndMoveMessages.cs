/*
 * Defines the payloads the NPC controller passes as ModuleMessage values: ReviveMessage carries
 * either a player to heal or a finished flag, and MoveMessage encodes one of three modes chosen by
 * its constructor: stop, go to a fixed point, or follow a transform. Each constructor assigns
 * every field, as C# requires of struct constructors, so unused fields get neutral values such as
 * null, false and zero.
 */
using BBUnity.Actions;
using Pathfinding;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


public partial class NPC_ModuleController : NetworkBehaviour
{
    public partial struct ReviveMessage : ModuleMessage
    {
        public GameObject playerToHeal;
        public bool finishedTask;

        public ReviveMessage(GameObject playerToHeal)
        {
            this.playerToHeal = playerToHeal;
            finishedTask = false;
        }

        /// <summary>
        /// Leaves playerToHeal null, so a message holds either a target or a finished flag, not
        /// both.
        /// </summary>
        public ReviveMessage(bool finished)
        {
            finishedTask = finished;
            playerToHeal = null;
        }
    }

    public partial struct MoveMessage : ModuleMessage
    {
        public Vector2 position;
        public bool stopMoving;
        public bool stopAfterReach;
        public Transform transformToFollow;
        public bool allowJumpToPosition;
        public bool followAtDistance;
        public float followDistance;

        public MoveMessage(bool stopMoving) //StopMessage
        {
            position = Vector2.zero;
            this.stopMoving = stopMoving;
            stopAfterReach = false;
            transformToFollow = null;
            allowJumpToPosition = false;
            followAtDistance = false;
            followDistance = 0;
        }
                public MoveMessage(Vector2 position, bool stopAfterReach = false) //move to position
        {
            this.position = position;
            stopMoving = false;
            this.stopAfterReach = stopAfterReach;
            transformToFollow = null;
            allowJumpToPosition = false;
            followAtDistance = false;
            followDistance = 0;
        }
        public MoveMessage(Transform followTransform, bool allowJumpToPosition = false, bool followAtDistance = false, float followDistance = 0) //Follow
        {
            transformToFollow = followTransform;
            // Vector3 converts to Vector2 by dropping z, so a transform at (3, 4, 5) gives (3, 4);
            // a null followTransform throws here.
            position = followTransform.position;
            stopMoving = false;
            stopAfterReach = false;
            this.allowJumpToPosition = allowJumpToPosition;
            this.followAtDistance = followAtDistance;
            this.followDistance = followDistance;
        }
    }
}
