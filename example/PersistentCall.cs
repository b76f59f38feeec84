// Stands in for a persistent UI event call set in Unity's inspector: a method by name on a target, with a fixed argument.
using UnityEngine;

public class PersistentCall : MonoBehaviour
{
    public GameObject Target;
    public string Method;
    public string Argument;

    public void Call()
    {
        Target.SendMessage(Method, Argument);
    }

    public void Call(string _ignored)
    {
        Call();
    }
}
