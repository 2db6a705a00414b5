using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EngineTests
{
    class Holder : MonoBehaviour
    {
        public Transform target;
    }

    class Recorder : MonoBehaviour
    {
        public static readonly List<string> calls = new List<string>();
        void Awake() => calls.Add("Awake");
        void OnEnable() => calls.Add("OnEnable");
        void Start() => calls.Add("Start");
        void Update() => calls.Add("Update");
        void OnDestroy() => calls.Add("OnDestroy");
    }

    class Toucher : MonoBehaviour
    {
        public readonly List<string> messages = new List<string>();
        public Vector2 normal;
        void OnCollisionStay2D(Collision2D collision)
        {
            messages.Add("Stay " + collision.gameObject.name);
            normal = collision.GetContact(0).normal;
        }
        void OnCollisionExit2D(Collision2D collision) => messages.Add("Exit " + collision.gameObject.name);
    }

    [Fact]
    public void InstantiateClonesChildrenAndPointsReferencesAtTheClone()
    {
        Engine.Reset();
        var prefab = new GameObject("Tower");
        var icon = new GameObject("Icon");
        icon.transform.SetParent(prefab.transform);
        prefab.AddComponent<Holder>().target = icon.transform;

        GameObject clone = Object.Instantiate(prefab, new Vector3(2, 3, 0), Quaternion.identity);

        Transform cloneIcon = clone.transform.Find("Icon");
        Assert.NotNull(cloneIcon);
        Assert.Same(cloneIcon, clone.GetComponent<Holder>().target);
        Assert.Equal(new Vector3(2, 3, 0), cloneIcon.position);
    }

    [Fact]
    public void LifecycleRunsInUnityOrderAndDestroyWaitsForTheEndOfTheFrame()
    {
        Engine.Reset();
        Recorder.calls.Clear();
        var go = new GameObject("Recorded");
        go.AddComponent<Recorder>();
        Assert.Equal(new[] { "Awake", "OnEnable" }, Recorder.calls);

        Engine.Step();
        Object.Destroy(go);
        Assert.True(go != null);
        Engine.Step();

        Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "Update", "OnDestroy" }, Recorder.calls);
        Assert.True(go == null);
    }

    [Fact]
    public void OverlapCircleAllFindsScaledCollidersOfTheMaskedLayersOnly()
    {
        Engine.Reset();
        var enemy = new GameObject("Enemy") { layer = LayerMask.NameToLayer("Enemy") };
        enemy.transform.position = new Vector3(3, 0, 0);
        enemy.transform.localScale = new Vector3(2, 2, 1);
        enemy.AddComponent<CircleCollider2D>().radius = 0.5f;
        var tower = new GameObject("Tower") { layer = LayerMask.NameToLayer("Tower") };
        tower.transform.position = new Vector3(1, 0, 0);
        tower.AddComponent<CircleCollider2D>();

        Collider2D[] found = Physics2D.OverlapCircleAll(Vector2.zero, 2.1f, LayerMask.GetMask("Enemy"));

        Assert.Equal(new[] { enemy }, System.Array.ConvertAll(found, c => c.gameObject));
        enemy.SetActive(false);
        Assert.Empty(Physics2D.OverlapCircleAll(Vector2.zero, 2.1f, LayerMask.GetMask("Enemy")));
    }

    [Fact]
    public void TouchingBodiesGetCollisionMessagesEveryStepUntilTheyPart()
    {
        Engine.Reset();
        var mover = new GameObject("Mover");
        mover.AddComponent<CircleCollider2D>().radius = 0.5f;
        Rigidbody2D body = mover.AddComponent<Rigidbody2D>();
        Toucher moverLog = mover.AddComponent<Toucher>();
        var wall = new GameObject("Wall");
        wall.transform.position = new Vector3(0.9f, 0, 0);
        wall.AddComponent<BoxCollider2D>();
        Toucher wallLog = wall.AddComponent<Toucher>();

        Engine.Step();
        Engine.Step();
        Assert.Equal(new[] { "Stay Wall" }, moverLog.messages);
        Assert.Equal(new[] { "Stay Mover" }, wallLog.messages);
        Assert.Equal(Vector2.left, moverLog.normal);

        body.velocity = new Vector2(-100, 0);
        Engine.Step();
        Assert.Equal("Exit Wall", moverLog.messages[^1]);
        Assert.Equal("Exit Mover", wallLog.messages[^1]);
    }
}
