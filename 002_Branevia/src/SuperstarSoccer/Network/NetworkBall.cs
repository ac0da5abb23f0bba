using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Animation;
using Branevia.SuperstarSoccer.Balance;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Gameplay.Movement;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Utilities;
using Nito.Collections;
using System;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Network
{
    public class NetworkBall : MonoBehaviour
    {
        public static NetworkBall Instance;

        public bool ShowReceivedGhost;
        public Transform ReceivedBallGhost;

        public float ExtrapolationFactor = 0.7f;
        public float FreeBallInterpolationFactor = 1.0f;
        public float GKInterceptionExtrapolation = 1.1f;

        private BallState _currentState;
        private BallState _receivedState;
        private bool _wasReceivedOwnerStateTested;

        public BallState CurrentState { get { UpdateCurrentStateValues(); return _currentState; } }

        private void OnEnable()
        {
            Instance = this;

            //reset states
            _currentState = new NetworkBall.BallState();
            _receivedState = new NetworkBall.BallState();

            // if ghost is set, detach it
            if(ReceivedBallGhost != null)
            {
                ReceivedBallGhost.parent = null;
                ReceivedBallGhost.gameObject.SetActive(false);
            }
            Signals.Gameplay.OnBallOwnerSet.AddListener(HandleBallOwnerSet);
            Signals.Match.OnGoalScored.AddListener(HandleGoalScored);
        }

        private void OnDisable()
        {
            Signals.Gameplay.OnBallOwnerSet.RemoveListener(HandleBallOwnerSet);
            Signals.Match.OnGoalScored.RemoveListener(HandleGoalScored);
        }

        private void HandleGoalScored(FieldSide pScoringTeam, CharacterActor pScoringActor)
        {
            // nobody owns the ball, anybody can touch it
            _currentState.UpdateBallOwner(null);
            // anybody has the authority
            _currentState.UpdateAuthority(FieldSide.Undefined);
        }


        /// <summary>
        /// Palm reactions by a defending keeper only deflect the ball, so they change neither owner
        /// nor authority here.
        /// </summary>
        private void HandleBallOwnerSet(BallOwner pNewOwner, bool pSendNetworkEvent)
        {
            // if the ball was set to a keeper being defending
            if(pNewOwner != null && pNewOwner.Actor.IsGoalKeeper && pNewOwner.Actor.IsDefending)
            {
                // by the reaction types, return
                var gkAgent = (pNewOwner.Actor.CharacterAgent as GoalKeeperAgent);
                if(gkAgent.CurrentInterceptionData.Reaction == GoalKeeperAgent.DefenseReactionType.Palm
                   || gkAgent.CurrentInterceptionData.Reaction == GoalKeeperAgent.DefenseReactionType.PalmFail)
                {
                    return;
                }
            }
            // just be sure I'm not being duplicated
            if(pNewOwner != _currentState.Owner)
            {
                // the timestamps will be from the current timestamp of the match
                _currentState.UpdateBallOwner(pNewOwner);

                DebugLog(_currentState.ToString("[HandleBallOwnerSet]_currentState"));

                if(pNewOwner != null)
                {
                    // With no authority yet, the first side to take the ball claims it, stamped
                    // with the current match time.
                    if(_currentState.Authority == FieldSide.Undefined)
                    {
                        DebugLog("// set authority to pNewOwner.Team at this time.");
                        _currentState.UpdateAuthority(pNewOwner.Team);
                    }
                    else if(_currentState.Authority == NetworkManager.LocalTeam)
                    {
                        if(pNewOwner.Team != NetworkManager.LocalTeam)
                        {
                            DebugLog("// the authority is with me, I say that the authority will change.");
                            _currentState.UpdateAuthority(pNewOwner.Team);
                        }
                        else
                        {
                            DebugLog("// if the authority is with me, I say new owner is local team. Do nothing.");
                        }
                    }
                    else
                    {
                        DebugLog("// but, if the authority is not with me, I don't have a say.");
                    }
                }
                else
                {
					DebugLog("// null owner.");
                }
            }
        }

        /// <summary>
        /// States with an invalid timestamp or one older than the last received state are dropped.
        /// Equal timestamps still replace the stored state.
        /// </summary>
        public void ReceiveState(BallState pState)
        {
            // don't receive disposed timestamps
            if(!NetworkManager.IsValidTimestamp(pState.Timestamp))
            {
                return;
            }
            // don't receive past state
            if(pState.Timestamp < _receivedState.Timestamp)
            {
                return;
            }
            // check if the timestamp of set owner was updated
            if(_receivedState.OwnerSetTimestamp != pState.OwnerSetTimestamp)
            {
                // so... it's a new state, debug log and reset received owner state tested.
                DebugLog(pState.ToString("_receivedState"));
                _wasReceivedOwnerStateTested = false;
            }
            _receivedState = pState;
        }

        /// <summary>
        /// Refreshes the live fields from the ball and match clock. Owner and authority are left as
        /// they are, so CurrentState always reads fresh position data.
        /// </summary>
        private void UpdateCurrentStateValues()
        {
            _currentState.Timestamp = NetworkManager.MatchTimestamp;
            _currentState.Position = Ball.Instance.Position;
            _currentState.Velocity = Ball.Instance.RigidBody.velocity;
        }

        private void Update()
        {
            UpdateCurrentStateValues();

            if(NetworkManager.IsInGame && !Ball.Instance.IsSetForGKInterception)
            {
                //await until the owner is set from the first state
                if (_receivedState.Timestamp > 0)
                {
                    BallState interpolatedState = GetSyncState();
                    SetState(interpolatedState);
                }
            }
        }

        /// <summary>
        /// Begins from the local state. Owner and authority are taken from the received state at
        /// most once per new owner-set time. Position is only overwritten while the remote side
        /// holds authority over a free ball.
        /// </summary>
        private BallState GetSyncState()
        {
            // set start interpolated state as the current state and compensate position.
            BallState syncState = _currentState;

            // check for state authority and owner
            if(!_wasReceivedOwnerStateTested && MatchController.MatchTimerRunning)
            {
                DebugLog("AUTH AND OWNER SYNC START");

                DebugLog(_currentState.ToString("_currentState"));
                DebugLog(_receivedState.ToString("_receivedState"));

                // special cases: Game start with no authority
                if(_currentState.Authority == FieldSide.Undefined
                   && _receivedState.Authority == FieldSide.Undefined)
                {
                    DebugLog("received state tells that it's a game start. Nobody has authority. Ignoring.");
                }
                else if(_receivedState.Authority != _currentState.Authority
                   && _receivedState.AuthorityTimestamp > _currentState.AuthorityTimestamp)
                {
                    DebugLog("received state brought a new authority and it's more recent than the current one. Taking it. And its owner.");

                    // the received state has a new authority and it is more recent than current state
                    // asume the authority
                    syncState.UpdateBallState(_receivedState);
                }
                else if(_receivedState.Authority == _currentState.Authority
                        && _receivedState.OwnerSetter == _currentState.Authority
                        && _receivedState.OwnerSetTimestamp > _currentState.OwnerSetTimestamp)
                {
                    DebugLog("received state brought same authority and its owner was set by this authority and it is more recent than the current one. Taking it.");

                    // same authority but the received state ball ownership info comes from that authority (a set owner function)
                    syncState.UpdateBallState(_receivedState);
                }
                else if(_receivedState.Authority == _currentState.Authority
                        && _receivedState.OwnerSetter == _currentState.Authority
                        && _receivedState.OwnerSetTimestamp <= _currentState.OwnerSetTimestamp)
                {
                    DebugLog("received state brought same authority and its owner was by this authority but set at the same or older timestamp than the current one. Ignoring it.");
                }
                else
                {
                    DebugLog("received state did not bring a new authority or has an owner that was not set by this authority or is less recent than the current one. Ignoring it.");
                }

                DebugLog(syncState.ToString("syncAuthority"));

                _wasReceivedOwnerStateTested = true;
            }

            // if I don't have authority and sync position is valid...
            if(syncState.Authority != NetworkManager.LocalTeam
               && syncState.Authority != FieldSide.Undefined
               && syncState.Owner == null
               && _receivedState.Position != Vector3.zero)
            {
                // predict the trajectory
                var ntp = PhysXPrediction.GetTrajectorySampleAtTime(_receivedState.Position
                                                                        , _receivedState.Velocity
                                                                        , Ball.Instance.RigidBodyDrag
                                                                        , (_currentState.Timestamp - _receivedState.Timestamp) * ExtrapolationFactor / 1000.0f);
                Vector3 newPosition = ntp.Position;

                // update the ghost
                if(ReceivedBallGhost != null)
                {
                    ReceivedBallGhost.gameObject.SetActive(ShowReceivedGhost && _receivedState.Position != Vector3.zero);
                    // Clamping to the radius keeps the predicted ball from showing below the
                    // ground.
                    newPosition.y = Mathf.Max(newPosition.y, Ball.Instance.Radius);
                    ReceivedBallGhost.position = newPosition;
                }

                syncState.Position = newPosition;
            }
            return syncState;
        }

        private void SetState(BallState pState)
        {
            // update only when ball state owner was set after the current state
            // note that, the owner can be an old state but the owner setup (like collision, parenting and so forth) should be maintained.
            if(pState.OwnerSetTimestamp> 0)
            {
                _currentState = pState;
                if(_currentState.Owner != Ball.Instance.Owner)
                {
                    DebugLog("Setting Owner: " + BallOwner.GetOwnerName(_currentState.Owner));
                    Ball.Instance.SetOwner(_currentState.Owner, p_sendNetworkEvent: false);
                    DebugLog("=====================================================");
                }
                // position is only updated when the ball is free
                if (Ball.Instance.Owner == null)
                {
                    StatePositionUpdate(_currentState.Position);
                }
            }
        }

        private void StatePositionUpdate(Vector3 pTargetPosition)
        {
            // get the rigidbody of the ball
            var rb = Ball.Instance.RigidBody;
            // there's no problem... interpolate the movement
            var velMag = Mathf.Max(rb.velocity.magnitude, 0.001f);
            // the interpolation factor must be 1 / velMag
            rb.position = Vector3.Lerp(rb.position, pTargetPosition, 1f / velMag * FreeBallInterpolationFactor);
        }

        private void DebugLog(string pMsg)
        {
            if(DebugMessenger.CheckDebugActivation(this))
            {
                Debug.Log(pMsg);
            }
        }

        /// <summary>
        /// Under local authority anyone may take the ball. Under remote authority only that team
        /// may, so both devices never grant the ball to different sides.
        /// </summary>
        public bool CanCharacterGetBall(BallOwner pBallOwner)
        {
            // nobody has authority: local field players or the enemy keeper may take it
            if(_currentState.Authority == FieldSide.Undefined)
            {
                return pBallOwner.Actor.IsLocalFieldPlayerOrEnemyGK;
            }
            // the authority is with me, anybody can take it
            if(_currentState.Authority == NetworkManager.LocalTeam)
            {
                return true;
            }
            return pBallOwner.Team == _currentState.Authority;
        }

        public enum CheckMode
        {
            Both,
            Local,
            Remote
        }

        public struct BallState
        {
            /// <summary>
            /// Every timestamp starts at -1. UpdateBallOwner and UpdateAuthority treat a negative
            /// value as "use the current match time".
            /// </summary>
            public BallState(int pTimestamp = -1)
            {
                Timestamp = pTimestamp;
                Position = Vector3.zero;
                Velocity = Vector3.zero;
                Owner = null;
                OwnerSetTimestamp = -1;
                OwnerSetter = FieldSide.Undefined;
                Authority = FieldSide.Undefined;
                AuthorityTimestamp = -1;
            }

            /// CURRENT TIMESTAMP
            public int Timestamp;

            /// BALL POSITION, VELOCITY
            public Vector3 Position;
            public Vector3 Velocity;

            /// BALL OWNER
            public BallOwner Owner { get; private set; }
            public int OwnerSetTimestamp { get; private set; }
            public FieldSide OwnerSetter { get; private set; }

            // BALL AUTHORITY
            public FieldSide Authority { get; private set; }
            public int AuthorityTimestamp { get; private set; }

            /// <summary>
            /// The incoming owner-set time is kept rather than restamped, so later ordering checks
            /// still compare against when the owner was actually decided.
            /// </summary>
            public void UpdateBallOwner(BallState pNewState)
            {
                UpdateBallOwner(pNewState.Owner
                                   , pNewState.OwnerSetTimestamp // owner timestamp can be from an old state and that's okay
                                   , pNewState.OwnerSetter);
            }

            public void UpdateBallOwner(BallOwner pOwner
                                        , int pOwnerSetTimestamp = -1
                                        , FieldSide pOwnerSetter = FieldSide.Undefined)
            {
                // if the timestamp wasn't declared, it's now.
                if(pOwnerSetTimestamp < 0)
                {
                    pOwnerSetTimestamp = NetworkManager.MatchTimestamp;
                }

                // if the setter wasn't declared, it's the local team
                if(pOwnerSetter == FieldSide.Undefined)
                {
                    pOwnerSetter = NetworkManager.LocalTeam;
                }

                Owner = pOwner;
                OwnerSetTimestamp = pOwnerSetTimestamp;
                OwnerSetter = pOwnerSetter;
            }

            /// AUTH UPDATER:
            /// I certainly want the latest authority
            public void UpdateAuthority(BallState pNewState)
            {
                UpdateAuthority(pNewState.Authority, pNewState.AuthorityTimestamp);
            }

            public void UpdateAuthority(FieldSide pAuthority
                                        , int pAuthorityTimestamp = -1)
            {
                if(pAuthorityTimestamp < 0)
                {
                    pAuthorityTimestamp = NetworkManager.MatchTimestamp;
                }
                Authority = pAuthority;
                AuthorityTimestamp = pAuthorityTimestamp;
            }

            /// STATE UPDATER:
            ///  coupled state update, match both authority and owner
            public void UpdateBallState(BallState pNewState)
            {
                // Owner and authority are copied together so a state never pairs one side's owner
                // with another side's authority.
                UpdateBallOwner(pNewState); // updates owner and last owner sync timestamp
                UpdateAuthority(pNewState); // updates authority and authority sync timestamp
            }

            public string ToString(string pPrefix)
            {
                return pPrefix + ": " + Position + " " + Velocity
                    + " owner: " + BallOwner.GetOwnerName(Owner)
                    + " @ " + OwnerSetTimestamp + " by " + OwnerSetter
                    + " with " + Authority + " authority @ " + AuthorityTimestamp;
            }
        }
    }
}
