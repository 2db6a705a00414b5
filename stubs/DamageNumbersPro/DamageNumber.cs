// Stand-in for Damage Numbers Pro (DamageNumbersPro): a spawned number holds its number or text, position and colour, and goes after its lifetime.
using UnityEngine;

namespace DamageNumbersPro
{
    public class DamageNumber : MonoBehaviour
    {
        public float number;
        public string leftText = "";
        public Color color = Color.white;
        public Transform followedTarget;
        public float lifetime = 2f;

        /// <summary>
        /// The number is only stored here and nothing is drawn, unlike the library.
        /// </summary>
        public DamageNumber Spawn(Vector3 newPosition, float newNumber)
        {
            DamageNumber spawned = Spawn(newPosition);
            spawned.number = newNumber;
            return spawned;
        }

        public DamageNumber Spawn(Vector3 newPosition, Transform followedTransform)
        {
            DamageNumber spawned = Spawn(newPosition);
            spawned.followedTarget = followedTransform;
            return spawned;
        }

        DamageNumber Spawn(Vector3 newPosition)
        {
            DamageNumber spawned = Instantiate(this);
            spawned.gameObject.SetActive(true);
            spawned.transform.position = newPosition;
            Destroy(spawned.gameObject, lifetime);
            return spawned;
        }

        public void SetColor(Color newColor)
        {
            color = newColor;
        }
    }
}
