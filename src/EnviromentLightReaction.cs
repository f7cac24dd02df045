/*
 * Keeps one colour for the time of day and applies it to the scene light and every registered tree
 * sprite. A Set call stores the colour and repaints all of them. A tree registered later takes the
 * stored colour at once. Until the first Set call, trees are given white and the light keeps its
 * own colour.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Single instance in S: gives the scene's light and every registered tree the time of day's colour.
/// </summary>
public class EnviromentLightReaction : MonoBehaviour
{
    public static EnviromentLightReaction S;
    public Light SceneLight;
    public Color Morning = new Color(1f, 0.85f, 0.7f);
    public Color Afternoon = new Color(1f, 1f, 0.95f);
    public Color Evening = new Color(0.95f, 0.6f, 0.45f);
    public Color Night = new Color(0.35f, 0.4f, 0.65f);

    List<SpriteRenderer> trees = new List<SpriteRenderer>();
    Color current = Color.white;

    void Awake()
    {
        S = this;
    }

    public void RegisterTree(SpriteRenderer tree)
    {
        trees.Add(tree);
        tree.color = current;
    }

    public void SetMorning() { SetColor(Morning); }
    public void SetAfternoon() { SetColor(Afternoon); }
    public void SetEvening() { SetColor(Evening); }
    public void SetNight() { SetColor(Night); }

    void SetColor(Color color)
    {
        current = color;
        SceneLight.color = color;
        foreach (SpriteRenderer tree in trees)
        {
            tree.color = color;
        }
    }
}
