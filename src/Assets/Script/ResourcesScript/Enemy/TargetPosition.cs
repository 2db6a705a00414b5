/*
 * Marks an area around its transform. GetPos returns a random point inside it: a circle of radius
 * radio, or a rectangle sized by localScale. The selection gizmo draws the same area.
 */
using UnityEngine;

public class TargetPosition : MonoBehaviour
{
	public float radio;
	public bool circal = true;
	public Vector3 GetPos()
	{
		Vector3 res = Vector3.zero;
		if (circal)
		{
			// Mathf.Cos and Mathf.Sin read this value as radians.
			float angle = Random.Range(0f, 360f);
			// The distance is uniform along the radius, so points cluster toward the centre: half
			// fall within radio / 2.
			float distance = radio * Random.Range(0f, 1f);
			res = transform.position + new Vector3(distance * Mathf.Cos(angle), distance * Mathf.Sin(angle), 0f);
		}
		else
		{
			float xRate = Random.Range(0f, 1f);
			// Integer Random.Range excludes 2, so it returns 0 or 1; 0 gives +1 and 1 gives -1.
			int xSign = ((Random.Range(0, 2) % 2 == 0) ? 1 : (-1));
			float yRate = Random.Range(0f, 1f);
			int ySign = ((Random.Range(0, 2) % 2 == 0) ? 1 : (-1));
			// localScale acts as full width and height, so offsets reach half of each. Example:
			// scale (4, 2) gives x in -2..2 and y in -1..1.
			res = transform.position + new Vector3(transform.localScale.x / 2f * xRate * xSign, transform.localScale.y / 2f * yRate * ySign, 0f);
		}
		return res;
	}

	protected virtual void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.white;
		if (circal)
		{
			Gizmos.DrawWireSphere(transform.position, radio);
			return;
		}
		// The four edges are drawn clockwise from the top-right corner.
		Gizmos.DrawLine(new Vector2(transform.position.x + transform.localScale.x / 2f, transform.position.y + transform.localScale.y / 2f), new Vector2(transform.position.x + transform.localScale.x / 2f, transform.position.y - transform.localScale.y / 2f));
		Gizmos.DrawLine(new Vector2(transform.position.x + transform.localScale.x / 2f, transform.position.y - transform.localScale.y / 2f), new Vector2(transform.position.x - transform.localScale.x / 2f, transform.position.y - transform.localScale.y / 2f));
		Gizmos.DrawLine(new Vector2(transform.position.x - transform.localScale.x / 2f, transform.position.y - transform.localScale.y / 2f), new Vector2(transform.position.x - transform.localScale.x / 2f, transform.position.y + transform.localScale.y / 2f));
		Gizmos.DrawLine(new Vector2(transform.position.x - transform.localScale.x / 2f, transform.position.y + transform.localScale.y / 2f), new Vector2(transform.position.x + transform.localScale.x / 2f, transform.position.y + transform.localScale.y / 2f));
	}
}
