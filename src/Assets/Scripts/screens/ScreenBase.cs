/*
 * Base class for full-screen scenes: it fades a scene in, hands control to the next scene, and
 * fades the old one out. Start plays the screen's music, makes this scene active and enabled for
 * input, then Show gathers every renderer and 2D collider in the active scene. Show fades them
 * from 0 to 1 through SetAlpha, with colliders off until AfterShow. OpenScene loads the next scene
 * additively and hides this one. The newly shown scene's AfterShow then unloads the scene named in
 * Reg.ScenePrev and records its own name there, so each screen unloads the one before it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScreenBase : MonoBehaviour
{
    [SerializeField]
    protected SpriteRenderer BackImage;
    [SerializeField]
    protected Camera SceneCamera;
    [SerializeField]
    protected string[] MusicTracks;

    protected List<Renderer> ShowGroup;
    private List<Collider2D> ColliderGroup;
    protected List<Text> ShowGroupUITexts;

    /// <summary>
    /// Subclasses may change these before base.Start runs; the show fade reads its duration only
    /// when Show starts.
    /// </summary>
    protected float ShowBlendDuration = Reg.BlendDuration;
    protected float HideBlendDuration = Reg.BlendDuration;

    protected virtual void Start()
    {
        if (MusicTracks.Length > 0)
        {
            Reg.AudioMusic.GetComponent<AudioManager>().PlayMusicArray(MusicTracks);
        }
        // FillShowGroup reads from the active scene, so this scene must be made active before Show
        // collects objects.
        SceneManager.SetActiveScene(gameObject.scene);
        UnityEngine.EventSystems.EventSystem.current.enabled = true;
        Show();
    }

    private void Show()
    {
        // Colliders stay disabled for the whole fade, so nothing can be clicked until AfterShow
        // turns them back on.
        FillShowGroup();
        SetColliders(false);
        // iTween calls SetAlpha and AfterShow by name on this object, so those method names must
        // not change.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0,
            "to", 1,
            "time", ShowBlendDuration,
            "easetype", iTween.EaseType.linear,
            "onupdate", "SetAlpha",
            "oncomplete", "AfterShow"));
    }

    private void Hide(bool _change_alpha)
    {
        SetColliders(false);
        if (_change_alpha)
        {
            // The group is refilled here because FillShowGroup reads whichever scene is active at
            // the moment of the call.
            FillShowGroup();
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 1,
                "to", 0,
                "time", HideBlendDuration,
                "easetype", iTween.EaseType.linear,
                "onupdate", "SetAlpha",
                "oncomplete", "AfterHide"));
        }
        else
        {
            // Without a fade, AfterHide still runs after the usual blend time, so both branches
            // end at the same point.
            Invoke("AfterHide", Reg.BlendDuration);
        }
    }

    protected virtual void Close()
    {
        Hide(true);
    }

    protected void OpenScene(string _scene_name, bool _hide)
    {
        // Passing true also stops tweens on child objects, so no fade keeps driving this screen
        // during the change.
        iTween.Stop(gameObject, true);
        // Input stays off until the next screen's Start turns the event system back on.
        UnityEngine.EventSystems.EventSystem.current.enabled = false;
        _scene_name = Reg.IsComixNext(_scene_name);
        // Additive loading keeps this scene alive; it is unloaded later by the next screen's
        // AfterShow.
        SceneManager.LoadSceneAsync(_scene_name, LoadSceneMode.Additive);
        Hide(_hide);
    }

    protected void FadeLoad(string _scene_name)
    {
        iTween.CameraFadeAdd();
        iTween.CameraFadeFrom(1, 1);
    }

    protected void SetAlpha(float _alpha)
    {
        // Renderers destroyed since FillShowGroup are skipped. Only the alpha changes, and RGB is
        // kept as it was.
        foreach (Renderer re in ShowGroup)
        {
            if (re == null) { continue; }
            if (re.material.HasProperty("_Color"))
            {
                re.material.color = new Color(re.material.color.r, re.material.color.g, re.material.color.b, _alpha);
            }
            else if (re.material.HasProperty("_TintColor"))
            {
                Color col = re.material.GetColor("_TintColor");
                re.material.SetColor("_TintColor", new Color(col.r, col.g, col.b, _alpha));
            }
            if (re.GetComponent<ParticleSystem>() != null)
            {
                ParticleSystem pa = re.GetComponent<ParticleSystem>();
                // At most the first 100 live particles are read and faded. Alpha 0.5 becomes byte
                // 127.
                ParticleSystem.Particle[] parts = new ParticleSystem.Particle[100];
                int cnt = pa.GetParticles(parts);
                for (int i = 0; i < cnt; i++)
                {
                    parts[i].startColor = new Color32(parts[i].startColor.r, parts[i].startColor.g, parts[i].startColor.b, (byte)(Mathf.Clamp01(_alpha) * 255));
                }
                pa.SetParticles(parts, cnt);
            }
        }
        if (ShowGroupUITexts != null)
        {
            foreach (Text text in ShowGroupUITexts)
            {
                text.color = new Color(text.color.r, text.color.g, text.color.b, _alpha);
            }
        }
    }

    protected void FillShowGroup()
    {
        // GetComponentsInChildren with a list argument clears that list before filling it, so the
        // reused temporary lists never carry entries over from the previous root.
        ShowGroup = new List<Renderer>();
        ColliderGroup = new List<Collider2D>();
        List<GameObject> ObjectsList = new List<GameObject>();
        List<Renderer> RendererList = new List<Renderer>();
        List<Collider2D> ColliderList = new List<Collider2D>();
        SceneManager.GetActiveScene().GetRootGameObjects(ObjectsList);
        foreach (GameObject ob in ObjectsList)
        {
            ob.GetComponentsInChildren<Renderer>(RendererList);
            ShowGroup.AddRange(RendererList);
            ob.GetComponentsInChildren<Collider2D>(ColliderList);
            ColliderGroup.AddRange(ColliderList);
        }
    }

    protected void SetColliders(bool _active)
    {
        // Before the first FillShowGroup the list is null, so this call does nothing.
        if (ColliderGroup != null)
        {
            foreach (Collider2D co in ColliderGroup)
            {
                co.enabled = _active;
            }
        }
    }

    private void AfterShow()
    {
        // Reg.ScenePrev is read before it is overwritten, so the previous screen is unloaded and
        // this one becomes the next screen's "previous".
        if (Reg.ScenePrev != null)
        {
            SceneManager.UnloadSceneAsync(Reg.ScenePrev);
        }
        Reg.ScenePrev = SceneManager.GetActiveScene().name;
        SetColliders(true);
    }

    private void AfterHide()
    {
        iTween.Stop(gameObject);
    }
}
