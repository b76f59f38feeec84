// Stands in for UnityEngine's 2D colliders: switches that say whether an object takes mouse clicks.
namespace UnityEngine
{
    /// <summary>
    /// No shape, size or physics here, unlike Unity's colliders.
    /// </summary>
    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }

    public class PolygonCollider2D : Collider2D { }
}
