using System;
using UnityEngine;

public class FlyingToken : MonoBehaviour
{
    private ParticlesFly pf;
    private Vector2 target_position;
    public SpriteRenderer sprite;
    public Action action;

    /// <summary>
    /// A token that grows, fades in, flies along a curve to a target, runs a callback, then shrinks
    /// and destroys itself. Each step is chained through iTween completions: Go, then Fly, then
    /// Act, then Del. Start spawns a ParticlesFly object, and Update keeps it on the token.
    /// </summary>
    private void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
        sprite.transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);
        pf = (Instantiate(Resources.Load("ParticlesFly")) as GameObject).GetComponent<ParticlesFly>();
        pf.transform.position = gameObject.transform.position;
    }

    private void Act()
    {
        if (action != null)
        {
            action();
        }
        iTween.ScaleTo(gameObject, iTween.Hash("x", 0.0f, "y", 0.0f, "time", 0.2f, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "Del"));
    }

    public void Del()
    {
        iTween.Stop(gameObject);
        // Removes the particle follower along with the token.
        Destroy(pf.gameObject);
        Destroy(gameObject);
    }

    public void Go(Vector2 _target)
    {
        target_position = _target;
        iTween.ScaleTo(gameObject, iTween.Hash("x", 0.4f, "y", 0.4f, "time", 0.2f, "easetype", iTween.EaseType.easeInOutSine));
        iTween.ColorFrom(gameObject, iTween.Hash("a", 0.0f, "time", 0.1f, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "Fly"));
    }

    public void Fly()
    {
        Reg.PlaySound("snd_token");
        // The waypoint's y uses /2.5, not /2. From (0,5) to (4,5) it is (2,4), which bends the
        // path.
        Vector3[] vec = { new Vector2((transform.position.x + target_position.x) / 2.0f,
                                      (transform.position.y + target_position.y) / 2.5f),
                          new Vector2(target_position.x, target_position.y)};
        iTween.MoveTo(gameObject, iTween.Hash("path", vec, "time", 0.9f, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "Act"));
    }

    private void Update()
    {
        if (pf.gameObject != null)
        {
            pf.transform.position = gameObject.transform.position;
        }
    }
}
