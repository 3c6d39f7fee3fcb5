/*
 * Draws a small sphere gizmo in GizmoColor at this object's position.
 */
using UnityEngine;

namespace cynotor
{
	public class GizmoSphere : MonoBehaviour
	{
		public Color GizmoColor;

		void OnDrawGizmos()
		{
			Gizmos.color = GizmoColor;
			Gizmos.DrawSphere(transform.position, 0.1f);
		}
	}
}
