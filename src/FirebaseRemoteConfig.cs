/*
 * Base class that loads Firebase Remote Config. Subclasses supply default values; init installs
 * them, checks the Firebase dependencies, then fetches and activates the remote values. The
 * optional callback runs once, and only after a fetch whose status is Success. A failed, throttled
 * or pending fetch logs its reason and leaves the callback stored.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase.RemoteConfig;
using Firebase;
using UnityEngine;
using UnityEngine.UI;

public abstract class FirebaseRemoteConfig : MonoBehaviour
{

    /// <summary>
    /// A one-shot callback. Each FetchDataAsync call replaces it, and onActivateFetchedFinish
    /// clears it after use.
    /// </summary>
    private Action onFetchDataSuccess;
    public bool isFirebaseInitialized = false;
    public abstract Dictionary<string, object> getDefaults();

    Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

    protected FirebaseRemoteConfig()
    {
    }

    public void init(Action onFetchDataSuccess = null)
    {
        // Set before any fetch, so GetValue returns these defaults until remote values are
        // activated.
        Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults( getDefaults());
        // ContinueWith uses the current task scheduler, so this block and the callback it leads to
        // may run on a thread-pool thread rather than Unity's main thread.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                InitializeFirebase();
                FetchDataAsync(onFetchDataSuccess);
            }
            else
            {
                Debug.Log(
                    "Could not resolve all Firebase dependencies: " + dependencyStatus);
            }
        });
    }

    private void InitializeFirebase()
    {
        Debug.Log("RemoteConfig configured and ready!");
        isFirebaseInitialized = true;
    }

    public Task FetchDataAsync(Action onFetchDataSuccess = null)
    {
        this.onFetchDataSuccess = onFetchDataSuccess;

        Debug.Log("Fetching data...");
        Task fetchTask = Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync();
        return fetchTask.ContinueWith(FetchComplete);
    }

    private void FetchComplete(Task fetchTask)
    {
        // The task state is only logged; the branch taken below depends on the config's
        // LastFetchStatus.
        if (fetchTask.IsCanceled)
        {
            Debug.Log("Fetch canceled.");
        }
        else if (fetchTask.IsFaulted)
        {
            Debug.Log("Fetch encountered an error.");
        }
        else if (fetchTask.IsCompleted)
        {
            Debug.Log("Fetch completed successfully!");
        }

        var info = Firebase.RemoteConfig.FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                // Makes the fetched values the ones GetValue returns. The callback runs after
                // this, so it sees the remote values.
                Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
                Debug.Log(string.Format("Remote data loaded and ready (last fetch time {0}).",
                       info.FetchTime));
                onActivateFetchedFinish();
                
                break;
            case LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        Debug.Log("Fetch failed for unknown reason");
                        break;
                    case FetchFailureReason.Throttled:
                        Debug.Log("Fetch throttled until " + info.ThrottledEndTime);
                        break;
                }
                break;
            case LastFetchStatus.Pending:
                Debug.Log("Latest Fetch call still pending.");
                break;
        }
    }

    private void onActivateFetchedFinish()
    {
        if (onFetchDataSuccess != null)
        {
            onFetchDataSuccess();
            onFetchDataSuccess = null;
        }
    }
}
