/*
 * Builds a formation from its own children, read as world positions: the first child marks the
 * ball and the next four mark the characters.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.AI.Formation
{
	[ExecuteInEditMode]
	public class FormationView : MonoBehaviour
	{
		public bool InitializeFromPreviewState;
		
		public Model.Formation Formation
		{
			get
			{
				if (m_formation == null)
				{
					// The formation is built on first access and cached, so later moves of the
					// child markers are not picked up. With the wrong child count it stays null,
					// and every access retries and warns again.
					InitializeFormation();
				}

				return m_formation;
			}
		}

		public Transform BallPositionTransform
		{
			get
			{
				// This child is used as the Delaunay point, and FormationSet's parent lookup
				// depends on it being a direct child.
				if(transform.childCount > 0)
				{
					return transform.GetChild(0);
				}

				return null;
			}
		}

		private Model.Formation m_formation;

		bool CheckChildCount()
		{
			if(transform.childCount != 5)
			{
				Debug.LogWarning("[AI::FormationView] Formation setup " + name + " has the wrong number of children. Be sure each formation has exactly 5 children in the following order: Ball position, Character Position #1, #2, #3, #4");
				return false;
			}

			return true;
		}

		
		void InitializeFormation()
		{
			if(!CheckChildCount()) { return; }

			if (m_formation == null)
			{
				m_formation = new Model.Formation();
			}
			m_formation.BallPosition				= transform.GetChild(0).position;
			m_formation.CharacterPositions[0]		= transform.GetChild(1).position;
			m_formation.CharacterPositions[1]		= transform.GetChild(2).position;
			m_formation.CharacterPositions[2]		= transform.GetChild(3).position;
			m_formation.CharacterPositions[3]		= transform.GetChild(4).position;
		}
	}
}
