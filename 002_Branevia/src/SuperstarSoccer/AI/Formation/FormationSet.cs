/*
 * Chooses team positions from the ball position by blending hand-placed formations. Each child
 * FormationView contributes a formation, and its ball marker becomes a point of the Delaunay view.
 * A query asks that view for interpolation points and weights, writes the weights onto the
 * matching formations and averages them. Both teams share one authored set: the ball is rotated
 * 180 degrees about the vertical axis before the lookup and the result is rotated back.
 */
using Branevia.Common.Math.Delaunay.View;
using Branevia.SuperstarSoccer.AI.Formation.Model;
using Branevia.SuperstarSoccer.Match;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Branevia.SuperstarSoccer.AI.Formation
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(DelaunaySetView))]
	public class FormationSet : MonoBehaviour
	{
		public bool AutoUpdate								= true;
		public FieldSide Team								= FieldSide.Left;

		public List<float> Weights							= new List<float>();
		
		public bool EnablePreview							= false;
		public bool FlipPreview								= false;
		public Transform PreviewBallReference;

		[Header("Debug visualization")]
		public Vector3 CharacterOnePosition;
		public Vector3 CharacterTwoPosition;
		public Vector3 CharacterThreePosition;
		public Vector3 CharacterFourPosition;

		private DelaunaySetView m_delaunay;
		private List<Model.Formation> m_validFormations = new List<Model.Formation>();
		private Quaternion m_invertQuaternion = Quaternion.AngleAxis(180, Vector3.up);
		private Model.Formation m_interpolatedFormation = new Model.Formation();
		private List<Transform>  m_interpolationPoints = new List<Transform>();
		private List<float>  m_interpolationWeights = new List<float>();

		void OnEnable()
		{
			m_delaunay = GetComponent<DelaunaySetView>();
			ReadFormations();
		}
		
		private void ReadFormations(params FormationView[] p_formationsToIgnore)
		{
			// Rebuilds both lists from scratch. Views without a formation, or listed for
			// exclusion, add nothing; a view with no ball marker adds a formation without a point.
			m_validFormations.Clear();
			if (m_delaunay != null)
			{
				m_delaunay.Points.Clear();
			}

			FormationView[] formations = GetComponentsInChildren<FormationView>(true);
			for (int i = 0; i < formations.Length; ++i)
			{
				if (formations[i].Formation == null
					|| p_formationsToIgnore.Contains(formations[i]))
				{ continue; }

				m_validFormations.Add(formations[i].Formation);
				
				Transform delaunayPointTransform = formations[i].BallPositionTransform;
				if (m_delaunay != null && delaunayPointTransform != null)
				{
					m_delaunay.Points.Add(delaunayPointTransform);
				}
			}
		}

		/// <summary>
		/// Returns one reused instance that the next call overwrites, or null when the Delaunay
		/// view yields no interpolation.
		/// </summary>
		public Model.Formation GetFormation(Vector3 p_ballPosition, bool p_invert, FormationView[] p_formationsToIgnore = null)
		{
			if (p_formationsToIgnore != null && p_formationsToIgnore.Length > 0)
			{
				// Excluded views are dropped only for this call; the set is read again and
				// recalculated before returning.
				ReadFormations(p_formationsToIgnore);
				m_delaunay.Recalculate();
			}

			p_ballPosition.y = 0;

			// Inverts when exactly one of p_invert and Team == Right holds, for example a
			// right-side set queried with p_invert false. The rotation maps (x, z) to (-x, -z).
			bool willInvert = p_invert && Team == FieldSide.Left ||
							  !p_invert && Team == FieldSide.Right;

			if (willInvert)
			{
				p_ballPosition = m_invertQuaternion * p_ballPosition;
			}

			for (int i = 0; i < m_validFormations.Count; i++)
			{
				// Weights are cleared first so formations not chosen by this lookup contribute
				// nothing.
				m_validFormations[i].Weight = 0;
			}

			Model.Formation result = null;
			m_interpolationPoints.Clear();
			m_interpolationWeights.Clear();
			if (m_delaunay.GetInterpolationValues(p_ballPosition, m_interpolationPoints, m_interpolationWeights))
			{
				for (int i = 0; i < m_interpolationPoints.Count; i++)
				{
					// Each point is a ball marker whose parent is the FormationView. The cached
					// formation that view returns is the same object held in m_validFormations.
					var f = m_interpolationPoints[i].parent.GetComponent<FormationView>().Formation;
					f.Weight = m_interpolationWeights[i];
				}

				Model.Formation.Interpolate(m_validFormations, m_interpolatedFormation);

				if (willInvert)
				{
					m_interpolatedFormation.Transform(m_invertQuaternion);
				}
				
				result = m_interpolatedFormation;
			}
			else
			{
				Debug.LogError("[FormationSet::GetFormation] Could not find a valid formation.");
			}

			if (p_formationsToIgnore != null && p_formationsToIgnore.Length > 0)
			{
				ReadFormations();
				m_delaunay.Recalculate();
			}

			return result;
		}
	}
}
