/*
 * Holds a private target screen, cell and color; its Start and Update are empty.
 */
using UnityEngine;

public class ParticlesFly : MonoBehaviour
{
    private ScreenMosaics target_screen;
    private Cell target_cell;
    private int target_color;
    void Start() {}

    void Update() {}
}
