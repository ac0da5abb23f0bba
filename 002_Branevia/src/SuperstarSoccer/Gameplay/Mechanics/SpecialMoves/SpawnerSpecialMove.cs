/*
 * Special move that spawns a pooled ChargingSpecialMoveObject where the target is predicted to be,
 * instead of hitting directly. StartSpecialMoveAction drops non-characters, goalkeepers and
 * characters already targeted by a spawned object, then calls StartSpecialMoveSpawnAction. That
 * method spends the charge, spawns the object and wires its StunTrigger to this actor and
 * KnockdownTime. The pool is created in Start, so spawning relies on Start having run.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves {
    public class SpawnerSpecialMove : SpecialMove {
        [Header("Spawner")]
        public ChargingSpecialMoveObject SpecialMoveObject;
        public int PoolInitialSize = 3;
        public float PredictionTimeDistance;

        /// <summary>
        /// Passed into ObjectPool.GetSpawned and reassigned from its result on each check, so it
        /// holds the latest set of spawned objects.
        /// </summary>
        private List<ChargingSpecialMoveObject> m_spawnedList;

        public override ActionType SpecialActionType {
            get { return ActionType.Spawn; }
        }

        protected override void Start() {
            base.Start();

            ObjectPool.CreatePool(SpecialMoveObject, PoolInitialSize);
        }

        protected virtual Vector3 GetPositionToSpawn(CharacterActor p_targetActor) {
            // Asks the target's movement for its future position using PredictionTimeDistance;
            // virtual so subclasses can choose another point.
            return p_targetActor.CharacterMovement.GetFuturePosition(PredictionTimeDistance, true);
        }

        private bool IsAlreadyTargetted(CharacterActor p_actor) {
            m_spawnedList =
                ObjectPool.GetSpawned(SpecialMoveObject, m_spawnedList, false);
            foreach (var spawnedMove in m_spawnedList) {
                if (spawnedMove.TargetActor == p_actor) {
                    return true;
                }
            }

            return false;
        }

        public override void StartSpecialMoveAction(Component p_target) {
            // The base call runs before the filters, so the secondary action is set and
            // OnSpecialMoveAction is dispatched even when no object ends up spawned.
            base.StartSpecialMoveAction(p_target);

            var targetActor = p_target as CharacterActor;
            if (targetActor == null || IsAlreadyTargetted(targetActor) || targetActor.IsGoalKeeper) {
                return;
            }

            var spawnPosition = GetPositionToSpawn(targetActor);
            StartSpecialMoveSpawnAction(targetActor, spawnPosition);
        }

        public override void StartSpecialMoveSpawnAction(CharacterActor p_targetActor, Vector3 p_spawnPosition) {
            base.StartSpecialMoveSpawnAction(p_targetActor, p_spawnPosition);

            // Spawning spends the charge: the action trigger is disabled and must recharge over
            // HitChargeTime before it reacts again.
            ResetCharge();

            var spawned = ObjectPool.Spawn(SpecialMoveObject, p_spawnPosition);
            spawned.TargetActor = p_targetActor;
            spawned.gameObject.SetActive(true);

            // Searches inactive children too, since the spawned object's trigger may not be active
            // yet; the stun is credited to this actor with this move's KnockdownTime.
            var stunTrigger = spawned.GetComponentInChildren<StunTrigger>(true);
            if (stunTrigger != null) {
                stunTrigger.Actor = Actor;
                stunTrigger.EffectDuration = KnockdownTime;
            }
        }
    }
}
