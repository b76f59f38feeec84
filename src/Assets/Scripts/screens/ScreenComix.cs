/*
 * Plays a comic made of strips one at a time. Start reads the config for Reg.ComixCurrent and
 * indexes its sprites by name, then shows the first strip. Each click or Next call then builds the
 * next strip, fades its panels in, runs that strip's scripted moves, fades, scales, rotations and
 * sounds, and swaps the caption. Strips are built on demand into ComixStrips. AtlasRen holds every
 * panel made so far, so a later strip's animations can target panels from earlier strips. After
 * the last strip the close button takes the place of the next button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScreenComix : ScreenBase
{
    [SerializeField]
    private TextMesh StoryText;
    [SerializeField]
    private SpriteButton ButtonNext;
    [SerializeField]
    private SpriteButton ButtonClose;
    [SerializeField]
    private SpriteRenderer Dummy;

    /// <summary>
    /// AtlasSpr maps sprite names to the loaded comic sprites. AtlasRen maps panel names to their
    /// instances. AtlasStrip maps a group name to its strip's renderers.
    /// </summary>
    Dictionary<string, Sprite> AtlasSpr = new Dictionary<string, Sprite>();
    Dictionary<string, SpriteRenderer> AtlasRen = new Dictionary<string, SpriteRenderer>();
    Dictionary<string, SpriteRenderer[]> AtlasStrip = new Dictionary<string, SpriteRenderer[]>();

    private Sprite[] ComixData;
    private SpriteRenderer[][] ComixStrips;
    /// <summary>
    /// Index of the next strip to show; after Next it equals the number of strips shown so far.
    /// </summary>
    private int CurrentStrip;

    protected override void Start()
    {
        // The config is read first because Config.Strips sets how many strip slots ComixStrips
        // gets.
        Config.ReadComixConfig(Reg.ComixCurrent);
        ComixData = Resources.LoadAll<Sprite>("comics" + Reg.ComixCurrent.ToString());
        foreach (Sprite s in ComixData)
        {
            // Dictionary.Add throws if two sprites in the resource folder share a name.
            AtlasSpr.Add(s.name, s);
        }
        ComixStrips = new SpriteRenderer[Config.Strips.Length][];
        // The first strip is built before base.Start, so its panels are part of the group that
        // Show fades in.
        Next();
        SceneManager.SetActiveScene(gameObject.scene);
        UnityEngine.EventSystems.EventSystem.current.enabled = true;
        // Set before base.Start so the opening fade lasts one second instead of Reg.BlendDuration.
        ShowBlendDuration = 1f;
        base.Start();
    }

    private void CreateStrip(int _num)
    {
        string group_str = null;
        ImportedObject[] strip = Config.Strips[_num];
        ComixStrips[_num] = new SpriteRenderer[strip.Length];
        for (int i = 0; i < strip.Length; i++)
        {
            ImportedObject o = strip[i];
            Sprite sprite;
            // Sprites missing from the comic folder are loaded by path with everything from the
            // first dot removed, e.g. "panel.png" becomes "panel". Items that load neither way are
            // skipped and leave a null slot.
            AtlasSpr.TryGetValue(o.path, out sprite);
            if (sprite == null)
            {
                sprite = Resources.Load<Sprite>(o.path.Split('.')[0]);
            }
            if (sprite != null)
            {
                SpriteRenderer rend = Instantiate(Dummy, transform);
                rend.transform.position = Reg.UnityPos(o.x, o.y);
                rend.sprite = sprite;
                rend.name = o.name;
                // Panels within a strip stack in item order, and a later strip draws above an
                // earlier one. For example, strip 1 with 4 items gives item 2 the order 30 + 4 + 2
                // = 36.
                rend.sortingOrder = 30 + _num * strip.Length + i;
                // Panels start fully transparent; ShowStrip fades them in.
                rend.material.color = new Color(rend.material.color.r, rend.material.color.g, rend.material.color.b, 0);
                // A second panel with an already used name is still created, but its slot stays
                // null. It is then neither faded in by ShowStrip nor reachable by animations.
                if (!AtlasRen.ContainsKey(rend.name))
                {
                    AtlasRen.Add(rend.name, rend);
                    ComixStrips[_num][i] = rend;
                }
                group_str = o.group;
            }
        }
        // The strip is registered under the group of the last item that loaded; Add throws if that
        // group was already registered.
        if (group_str != null)
        {
            AtlasStrip.Add(group_str, ComixStrips[_num]);
        }
    }

    private void ShowStrip(int _num)
    {
        // Asking for a strip past the end does nothing, so extra clicks cannot index out of range.
        if (_num >= ComixStrips.Length) { return; }
        CreateStrip(_num);
        foreach (SpriteRenderer re in ComixStrips[_num])
        {
            if (re != null)
            {
                iTween.ColorTo(re.gameObject, iTween.Hash(
                    "a", 1f,
                    "time", 0.5f,
                    "easetype", iTween.EaseType.linear
                    ));
            }
        }
        foreach (ImportedAnimation an in Config.Animations[_num])
        {
            SpriteRenderer an_spr;
            // The lookup runs over every panel built so far, not only this strip's panels.
            AtlasRen.TryGetValue(an.id, out an_spr);

            // Music and sound entries use the id as a track or sound name and do not need a
            // matching panel; every other type is ignored when no panel has that name.
            if (an.type.ToLower() == "music")
            {
                Reg.AudioMusic.GetComponent<AudioManager>().PlayTrack(an.id);
            }
            else if (an.type.ToLower() == "sound")
            {
                Reg.PlaySound(an.id, an.start_time);
            }
            else if (an_spr != null)
            {
                switch (an.type.ToLower())
                {
                    case "move":
                        // A zero duration applies the change at once and ignores start_time.
                        // Otherwise the tween waits start_time seconds and then runs linearly.
                        if (an.duration == 0)
                        {
                            an_spr.transform.position = Reg.UnityPos(an.x, an.y);
                        }
                        else
                        {
                            iTween.MoveTo(an_spr.gameObject, iTween.Hash(
                                "x", Reg.UnityX(an.x),
                                "y", Reg.UnityY(an.y),
                                "time", an.duration,
                                "delay", an.start_time,
                                "easetype", iTween.EaseType.linear
                                ));
                        }
                        break;
                    case "blend":
                        if (an.duration == 0)
                        {
                            an_spr.color = new Color(1, 1, 1, an.alpha);
                        }
                        else
                        {
                            iTween.ValueTo(an_spr.gameObject, iTween.Hash(
                                "from", an_spr.color.a,
                                "to", an.alpha,
                                "time", an.duration,
                                "delay", an.start_time,
                                "easetype", iTween.EaseType.linear,
                                "onupdatetarget", this.gameObject,
                                "onupdate", new Action<float>((float _alpha) =>
                                {
                                    an_spr.color = new Color(an_spr.color.r, an_spr.color.g, an_spr.color.b, _alpha);
                                })
                            ));
                        }
                        break;
                    case "scale":
                        if (an.duration == 0)
                        {
                            an_spr.transform.localScale = new Vector2(an.scale, an.scale);
                        }
                        else
                        {
                            iTween.ScaleTo(an_spr.gameObject, iTween.Hash(
                                "x", an.scale,
                                "y", an.scale,
                                "time", an.duration,
                                "delay", an.start_time,
                                "easetype", iTween.EaseType.linear
                                ));
                        }
                        break;
                    case "rotate":
                        if (an.duration == 0)
                        {
                            // Both branches add the angle to the current rotation rather than
                            // setting an absolute angle.
                            an_spr.transform.Rotate(0, 0, an.angle);
                        }
                        else
                        {
                            iTween.RotateAdd(an_spr.gameObject, iTween.Hash(
                                "amount", new Vector3(0, 0, an.angle),
                                "time", an.duration,
                                "delay", an.start_time,
                                "easetype", iTween.EaseType.linear
                                ));
                        }
                        break;
                }
            }
        }
    }

    private void OnMouseDown()
    {
        // Clicks only advance while unseen strips remain.
        if (CurrentStrip < ComixStrips.Length) Next();
    }

    private void Next()
    {
        // Post-increment: the strip at the old index is shown, then the count of shown strips is
        // passed on to ShowText.
        ShowStrip(CurrentStrip++);
        ShowText();
        if (CurrentStrip == ComixStrips.Length)
        {
            // On the last strip the close button moves to where the next button was, and the next
            // button is hidden.
            ButtonClose.transform.position = ButtonNext.transform.position;
            ButtonNext.gameObject.SetActive(false);
        }
    }

    private void ShowText()
    {
        // The first caption appears at once. Later captions fade out, switch text on completion,
        // then fade back in after a delay equal to the fade-out.
        if (CurrentStrip == 1)
        {
            SetText();
        }
        else if (CurrentStrip > 1)
        {
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 1,
                "to", 0,
                "time", Reg.BlendDuration,
                "easetype", iTween.EaseType.linear,
                "onupdate", "SetTextAlpha",
                "oncomplete", "SetText"
                ));
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0,
                "to", 1,
                "time", Reg.BlendDuration,
                "delay", Reg.BlendDuration,
                "easetype", iTween.EaseType.linear,
                "onupdate", "SetTextAlpha"
                ));
        }
    }

    private void SetText()
    {
        // The key uses the 1-based strip count, e.g. comic 2 after its first strip reads
        // "COMICS_2_1".
        StoryText.text = Loc.GetString("COMICS_" + Reg.ComixCurrent + "_" + CurrentStrip);
    }

    private void SetTextAlpha(float _alpha)
    {
        StoryText.color = new Color(StoryText.color.r, StoryText.color.g, StoryText.color.b, _alpha);
    }

    private void SetSpriteAlpha(float _alpha)
    {
    }

    protected override void Close()
    {
        // Leaving always fades out and goes to the scene stored in Reg.ComixAfter.
        OpenScene(Reg.ComixAfter, true);
    }
}
