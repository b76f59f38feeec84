/*
 * Idle animation for a pet sprite. The head sways, the eyelids blink and the mouth moves, each as
 * a tween that restarts itself from its oncomplete callback. Every frame, Update moves the eyes
 * toward Reg.MousePos. Children are read by their order in the hierarchy, so the fixed indexes
 * depend on that order.
 */
using UnityEngine;

public class Pet : MonoBehaviour
{
    SpriteRenderer[] Body;
    SpriteRenderer Head;
    int IdEyes = 4;
    int IdEyelids = 6;
    int IdMouth = 7;

	void Start ()
    {
        Body = GetComponentsInChildren<SpriteRenderer>(true);
        Head = Body[2];
        Body[IdEyelids].gameObject.SetActive(false);
        Body[IdMouth].gameObject.SetActive(false);
        Rotate();
        Invoke("Blink", 2);
        Invoke("Talk", 2);
    }

    public void Rotate()
    {
        // Uses the sign of the rotation quaternion's z to switch sides: tilts to 5-7 degrees or to
        // -3 to -5, since integer Random.Range excludes the upper bound.
        float angle = (Head.transform.rotation.z <= 0) ? 5 + Random.Range(0, 3) : -3 - Random.Range(0, 3);
        iTween.RotateTo(Head.gameObject, iTween.Hash("z", angle, "time", 2 + Random.Range(0, 3), "delay", 3 + Random.Range(0, 3), "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "Rotate", "oncompletetarget", gameObject));
    }

    public void Blink()
    {
        // On first use the eyelids start fully transparent.
        if (!Body[IdEyelids].gameObject.activeSelf) Body[IdEyelids].material.color = new Color(1, 1, 1, 0);
        Body[IdEyelids].gameObject.SetActive(true);
        // Toggles alpha each call: closing waits 3-5 s, reopening starts at once.
        float a = (Body[IdEyelids].material.color.a == 0) ? 1 : 0;
        iTween.ColorTo(Body[IdEyelids].gameObject, iTween.Hash("a", a, "time", 0.35f, "delay", (a == 0) ? 0 : 3 + Random.Range(0, 3), "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "Blink", "oncompletetarget", gameObject));
    }

    public void Talk()
    {
        if (!Body[IdMouth].gameObject.activeSelf) Body[IdMouth].material.color = new Color(1, 1, 1, 0);
        Body[IdMouth].gameObject.SetActive(true);
        float a = (Body[IdMouth].material.color.a == 0) ? 1 : 0;
        // The mouth closes after 0.75 s and reopens after 7-10 s.
        iTween.ColorTo(Body[IdMouth].gameObject, iTween.Hash("a", a, "time", 0.5f, "delay", (a == 0) ? 0.75f : 7+ Random.Range(0, 4), "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "Talk", "oncompletetarget", gameObject));
    }

    void Update()
    {
        float x = 1, y = 1;
        float dx = Reg.MousePos.x - Body[IdEyes].transform.position.x;
        float dy = Reg.MousePos.y - Body[IdEyes].transform.position.y;
        float sign_x = (dx > 0) ? 1 : -1;
        float sign_y = (dy > 0) ? 1 : -1;
        dx = Mathf.Abs(dx);
        dy = Mathf.Abs(dy);
        // Keeps a ratio from being 0/0 when the pointer sits exactly on the eyes.
        if (dx == 0)
            dx = 0.001f;
        // The dominant axis moves distance/300 units, capped at 1, and the other axis keeps the
        // same ratio. For example, dx 600 and dy 150 give a ratio of 0.25 and dx 2, which is
        // capped to 1, so dy is 0.25.
        if (dx > dy)
        {
            dy = dy / dx;
            dx = sign_x * x * (dx / 300);
            if (Mathf.Abs(dx) > x) dx = sign_x * x;
            dy = dy * Mathf.Abs(dx);
            if (Mathf.Abs(dy) > y) dy = sign_y * y;
        }
        else
        {
            dx = dx / dy;
            dy = sign_y * y * (dy / 300);
            if (Mathf.Abs(dy) > y) dy = sign_y * y;
            dx = dx * Mathf.Abs(dy);
            if (Mathf.Abs(dx) > x) dx = sign_x * x;
        }
        // The offset is applied from the pet's own position, not from where the eyes were placed.
        Body[IdEyes].transform.position = new Vector2(transform.position.x + dx, transform.position.y + dy);
    }
}
