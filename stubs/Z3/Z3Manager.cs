// Stand-ins for the project's Z3 sign-in/social platform client (Z3Manager) and its native binding (Z3Binding): a guest sign-in that logs.
using System.Collections;
using System.Reflection;
using UnityEngine;

public class Z3Manager : MonoBehaviour
{
    public const string GuestId = "TS0000";
    public string versionAndroid = "1.0.0";
    public GameObject mainMenuListener;
    public GameObject loginListener;
    public GameObject autoLoginListener;

    public bool LoggedIn { get; private set; }

    public void Z3Login()
    {
        Debug.Log("Z3: login as guest " + GuestId);
        LoggedIn = true;
        Answer(loginListener, "OnZ3LoginComplete", GuestId);
    }

    public void Z3AutoLogin()
    {
        Debug.Log("Z3: auto-login as guest " + GuestId);
        LoggedIn = true;
        Answer(autoLoginListener, "OnZ3AutoLoginComplete", true);
    }

    public void Z3MainMenu()
    {
        Debug.Log("Z3: main menu opened");
        Answer(mainMenuListener, "OnZ3MainMenuClosed", "closed");
    }

    public void Z3SubmitScore(string leaderboardId, int score) => Debug.Log("Z3: score " + score + " submitted to " + leaderboardId);

    // Answers on the next frame, as the platform's overlay would, by calling the listener's method with or without the argument.
    void Answer(GameObject listener, string method, object arg)
    {
        if (listener == null) { Debug.Log("Z3: no listener for " + method); return; }
        if (gameObject.activeInHierarchy) StartCoroutine(AnswerLater(listener, method, arg));
        else Deliver(listener, method, arg);
    }

    IEnumerator AnswerLater(GameObject listener, string method, object arg)
    {
        yield return null;
        if (listener != null) Deliver(listener, method, arg);
    }

    static void Deliver(GameObject listener, string method, object arg)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (var mb in listener.GetComponents<MonoBehaviour>())
        {
            if (mb == null) continue;
            for (var type = mb.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo found = null;
                foreach (var m in type.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != method) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg)) { found = m; break; }
                    if (ps.Length == 0 && found == null) found = m;
                }
                if (found == null) continue;
                EngineHost.Invoke(mb, found, found.GetParameters().Length == 1 ? new[] { arg } : new object[0]);
                break;
            }
        }
    }
}

public static class Z3Binding
{
    public static void Z3GetIAPProductList() => Debug.Log("Z3: product list requested");
}
