/*
 * Special move that, while active and the match timer runs, keeps spawning pooled charging objects
 * at a randomised point ahead of the actor. Update accumulates time and calls CheckSpawn each
 * frame, and resets the timer otherwise. CheckSpawn tests the interval, actor state, locality,
 * live count and spacing from existing spawns, eases the animation SpecialMoveFactor, and when
 * everything passes resets the timer and calls StartSpecialMoveAction. That call picks a position
 * and hands it to StartSpecialMoveSpawnAction, which takes an object from the pool created in
 * Start and fills in its target, throw pivot and stun trigger before activating it.
 */
using UnityEngine;
using System.Collections.Generic;

using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Environment;
using Branevia.SuperstarSoccer.Field;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Utilities;

using ObjectPool = Branevia.SuperstarSoccer.Utilities.ObjectPool;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
    public class TrailSpawnerSpecialMove : SpecialMove
    {
        public override ActionType SpecialActionType
        {
            get
            {
                return ActionType.Spawn;
            }
        }

        [Header("Spawner")]
        public ChargingSpecialMoveObject SpecialMoveObject;
        /// <summary>
        /// Offset in the actor's local space, 2.5 units straight ahead by default.
        /// </summary>
        public Vector3 SpawnLocalPosition = new Vector3(0, 0, 2.5f);
        /// <summary>
        /// Degrees either side of the forward offset, drawn at random on each GetPositionToSpawn
        /// call.
        /// </summary>
        public float SpawnAngleVariation = 10;
        public float SpawnInterval = 2;
        public float SpawnedMinDistance = 2;
        public int SpawnedMaxCount = 3;
        public int PoolInitialSize = 3;

        float m_timeSinceSpawned;
        /// <summary>
        /// Buffer reused by ObjectPool.GetSpawned, starting null on the first call.
        /// </summary>
        List<ChargingSpecialMoveObject> m_spawnedList;

        #region Unity Methods
        protected override void Start()
        {
            base.Start();

            // The pool has to exist before StartSpecialMoveSpawnAction calls ObjectPool.Spawn for
            // this prefab.
            ObjectPool.CreatePool(SpecialMoveObject, PoolInitialSize);
        }
        #endregion

        private Vector3 GetPositionToSpawn()
        {
            float angle = Random.Range(-SpawnAngleVariation, SpawnAngleVariation);

            // Rotates the offset about the vertical axis: 10 degrees turns (0,0,2.5) into about
            // (0.43,0,2.46).
            Vector3 newLocalPosition = Quaternion.AngleAxis(angle, Vector3.up) * SpawnLocalPosition;
            Vector3 newPos = transform.TransformPoint(newLocalPosition);

            return FieldManager.ConstrainInsideField(newPos);
        }

        public override void StartSpecialMoveAction(Component p_target = null)
        {
            base.StartSpecialMoveAction(p_target);

            //Stop other actions
            Actor.SecondaryAction = CharacterAction.None;

            // CheckSpawn passes no target, so p_target is null there and the spawned object gets a
            // null TargetActor; a non-character component also casts to null.
            CharacterActor targetActor = p_target as CharacterActor;

            Vector3 spawnPosition = GetPositionToSpawn();

            StartSpecialMoveSpawnAction(targetActor, spawnPosition);
        }

        public override void StartSpecialMoveSpawnAction(CharacterActor p_targetActor, Vector3 p_spawnPosition)
        {
            base.StartSpecialMoveSpawnAction(p_targetActor, p_spawnPosition);

            //Stop other actions
            Actor.SecondaryAction = CharacterAction.None;
            // Each spawn resets the charge through ResetCharge.
            ResetCharge();

            ChargingSpecialMoveObject target = ObjectPool.Spawn(SpecialMoveObject, p_spawnPosition);
            target.TargetActor = p_targetActor;
            // SpawnPivot is where a ThrowableSpecialMoveObjectView starts its arc; without a model
            // pivot it falls back to 1.2 above and 0.3 in front of the actor's root.
            if (Actor.ModelInfo.SpecialPivot != null)
                target.SpawnPivot = Actor.ModelInfo.SpecialPivot.position;
            else
                target.SpawnPivot = Actor.transform.position + Vector3.up * 1.2f + Actor.transform.forward * 0.3f;

            // The search includes inactive children because the pooled object is not yet active
            // when its stun trigger is given this actor and KnockdownTime.
            StunTrigger stunTrigger = target.GetComponentInChildren<StunTrigger>(true);
            if (stunTrigger != null)
            {
                stunTrigger.Actor = Actor;
                stunTrigger.EffectDuration = KnockdownTime;
            }

            // set here since the RecyclingPool is holding the original script that needs to be on before the pool manager kicks in
            target.gameObject.SetActive(true);
        }

        /// <summary>
        /// Every condition is evaluated without returning early, so the SpecialMoveFactor easing
        /// below still runs on frames where nothing spawns.
        /// </summary>
        public void CheckSpawn()
        {
            bool isClear = true;

            if (m_timeSinceSpawned < SpawnInterval)
                isClear = false;

            if (!Actor.CanDoSpecialMoveAction)
                isClear = false;

            if (!IsSpecialMoveActive)
                isClear = false;

            if (!Actor.IsLocal)
                isClear = false;
            
            m_spawnedList = ObjectPool.GetSpawned(SpecialMoveObject, m_spawnedList, false);
            // With the default cap of 3, three live spawned objects block any further spawn.
            if (m_spawnedList.Count >= SpawnedMaxCount)
                isClear = false;
            
            Vector3 positionToSpawn = GetPositionToSpawn();
            for (int i = 0; i < m_spawnedList.Count; i++)
            {
                float sqrDistance = Vector3.SqrMagnitude(m_spawnedList[i].transform.position - positionToSpawn);
                // Compares squared distances: with SpawnedMinDistance 2, any spawn closer than 2
                // units (squared 4) blocks the spawn.
                if (sqrDistance < (SpawnedMinDistance * SpawnedMinDistance))
                {
                    isClear = false;
                }
            }

            #region SpecialMoveFactor
            // For 1.5 intervals after a spawn (3 s by default) the factor climbs toward 1 at 10
            // per second, reaching it in 0.1 s, and afterwards falls toward 0 at 4 per second.
            if (m_timeSinceSpawned < 1.5f * SpawnInterval)
                Actor.PlayerAnimation.SpecialMoveFactor = Mathf.MoveTowards(Actor.PlayerAnimation.SpecialMoveFactor, 1, 10 * Time.deltaTime);
            else
                Actor.PlayerAnimation.SpecialMoveFactor = Mathf.MoveTowards(Actor.PlayerAnimation.SpecialMoveFactor, 0, 4 * Time.deltaTime);
            #endregion
            
            if (isClear)
            {
                // The timer is zeroed before spawning, so the next spawn waits a full
                // SpawnInterval.
                m_timeSinceSpawned = 0;
                StartSpecialMoveAction();
            }
        }

        protected override void Update()
        {
            base.Update();
            
            // Outside an active move or with the match timer stopped, the timer stays at zero, so
            // the first spawn comes one full interval after both hold.
            if (IsSpecialMoveActive && MatchController.MatchTimerRunning)
            {
                m_timeSinceSpawned += Time.deltaTime;

                CheckSpawn();
            }
            else
            {
                m_timeSinceSpawned = 0;
            }
        }
    }
}
