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
			float r2 = Random.Range(0f, 360f);
			float d2 = radio * Random.Range(0f, 1f);
			res = transform.position + new Vector3(d2 * Mathf.Cos(r2), d2 * Mathf.Sin(r2), 0f);
		}
		else
		{
			float x2 = Random.Range(0f, 1f);
			int num = ((Random.Range(0, 2) % 2 == 0) ? 1 : (-1));
			float y2 = Random.Range(0f, 1f);
			int num2 = ((Random.Range(0, 2) % 2 == 0) ? 1 : (-1));
			res = transform.position + new Vector3(transform.localScale.x / 2f * x2 * (float)num, transform.localScale.y / 2f * y2 * (float)num2, 0f);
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
		Gizmos.DrawLine(new Vector2(transform.position.x + transform.localScale.x / 2f, transform.position.y + transform.localScale.y / 2f), new Vector2(transform.position.x + transform.localScale.x / 2f, transform.position.y - transform.localScale.y / 2f));
		Gizmos.DrawLine(new Vector2(transform.position.x + transform.localScale.x / 2f, transform.position.y - transform.localScale.y / 2f), new Vector2(transform.position.x - transform.localScale.x / 2f, transform.position.y - transform.localScale.y / 2f));
		Gizmos.DrawLine(new Vector2(transform.position.x - transform.localScale.x / 2f, transform.position.y - transform.localScale.y / 2f), new Vector2(transform.position.x - transform.localScale.x / 2f, transform.position.y + transform.localScale.y / 2f));
		Gizmos.DrawLine(new Vector2(transform.position.x - transform.localScale.x / 2f, transform.position.y + transform.localScale.y / 2f), new Vector2(transform.position.x + transform.localScale.x / 2f, transform.position.y + transform.localScale.y / 2f));
	}
}
