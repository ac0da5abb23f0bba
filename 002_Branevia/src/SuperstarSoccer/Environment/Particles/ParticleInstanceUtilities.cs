/*
 * Resolves a spawn location choice against a character model into a parent transform and a world
 * displacement, the same pair that ParticleSpawner.Spawn takes. Root, SpecialPivot and
 * VictimCenter fill in a parent only when the caller passed none, and fall back to the model root
 * when a pivot is missing. World instead turns a transform into a position and clears it, so the
 * result has no parent.
 */
using Branevia.SuperstarSoccer.Characters;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Environment.Particles
{
    public static class ParticleInstanceUtilities
    {
        public static void GetSpawnLocation(ParticleInstance.ESpawnLocation p_location, CharacterModelInfo p_modelInfo, ref Transform p_transform, out Vector3 p_displacement)
        {
            p_displacement = Vector3.zero;
            // Without model info nothing is resolved: the displacement stays zero and the caller's
            // transform is left as it was.
            if (p_modelInfo == null)
            {
                return;
            }

            switch (p_location)
            {
                case ParticleInstance.ESpawnLocation.Root:
                {
                    if (p_transform == null)
                    {
                        p_transform = p_modelInfo.FeetReference;
                    }
                }
                break;

                case ParticleInstance.ESpawnLocation.SpecialPivot:
                {
                    if (p_transform == null)
                    {
                        p_transform = p_modelInfo.SpecialPivot != null ? p_modelInfo.SpecialPivot : p_modelInfo.transform;
                    }
                }
                break;

                case ParticleInstance.ESpawnLocation.VictimCenter:
                {
                    if (p_transform == null)
                    {
                        p_transform = p_modelInfo.VictimCenter != null ? p_modelInfo.VictimCenter : p_modelInfo.transform;
                    }
                }
                break;
                // Handle default as World.
                case ParticleInstance.ESpawnLocation.World:
                default:
                {
                    if (p_transform == null)
                    {
                        p_displacement = p_modelInfo.FeetReference.position;
                    }
                    else
                    {
                        p_displacement = p_transform.position;
                        // For example, a given transform at (1, 0, 2) yields a displacement of (1,
                        // 0, 2) and a null parent.
                        p_transform = null;
                    }
                }
                break;
            }
        }
    }
}
