// Stand-in for the Chartboost ad plug-in: there are no ads here; it logs what it would show.
public static class Chartboost
{
    public static void ShowMoreApps()
    {
        UnityEngine.Debug.Log("Chartboost: More Apps");
    }
}
