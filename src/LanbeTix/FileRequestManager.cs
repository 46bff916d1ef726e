/*
 * Runs queued URL requests in sequence inside a coroutine, with retries, a timeout and one result
 * state per queue. The listCount queues are parallel lists indexed by listIndex: pending requests,
 * a snapshot being executed, a cancel flag and a State. A caller adds requests with AddRequest and
 * starts them with BeginRequest, or uses Request to do both at once. Execute then walks the
 * snapshot and stores Idle, Failed or TimeOut when it ends. Static callbacks report retries,
 * failures and timeouts to the rest of the program.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace LanbeTix {

public class FileRequestManager : MonoBehaviour {
    public enum State {
        Idle,
        Execute,
        Failed,
        TimeOut,
    }

    /// <summary>
    /// When set, every request is switched to emulation with emulationWait before it is sent.
    /// </summary>
    [SerializeField] bool emulation;

    /// <summary>
    /// Number of extra attempts after the first one; 3 gives up to four sends per request.
    /// </summary>
    [SerializeField] int retryCount = 3;
    /// <summary>
    /// Seconds a single attempt may take before it is forced into timeout; it is counted in
    /// execWait steps.
    /// </summary>
    [SerializeField] float timeOut = 40.0f;
    [SerializeField] int requestListSize = 64;
    [SerializeField] float execWait = 0.1f;
    /// <summary>
    /// Number of independent queues; each listIndex argument must lie below this value.
    /// </summary>
    [SerializeField] int listCount = 2;

    /// <summary>
    /// When false, a queue that ended Failed or TimeOut keeps its pending requests so BeginRequest
    /// can run them again.
    /// </summary>
    [SerializeField] bool clearRequestAfterError = true;

    [SerializeField] float emulationWait = 1.0f;

    public enum TestMode {
        None,
        Fail,
        TimeOut,
    }
    /// <summary>
    /// Fail makes every request count as unsuccessful and TimeOut makes every request count as
    /// timed out, to exercise the error paths.
    /// </summary>
    [SerializeField] TestMode testMode;

    List<List<Net.UrlRequest>> mRequestList;
    List<List<Net.UrlRequest>> mExecuteList;
    List<bool> mCancelRequestList;
    List<State> mStateList;

    // singleton //------------------------------
    private static FileRequestManager mInstance = null;
 
    public static FileRequestManager Instance {
        get { return mInstance; }
    }
    // -------- singleton
    
    public bool Emulation {
        get { return this.emulation; }
        set { this.emulation = value; }
    }
    
    public static string ActionRootUrl { get; set; }
    public static string DownloadRootUrl { get; set; }

    public static System.Action timeOutCallback { get; set; }
    public static System.Action<Net.UrlRequest> failedCallback { get; set; }
    public static System.Action<Net.UrlRequest> retryCallback { get; set; }

    /// <summary>
    /// Returns null when an instance already exists or no prefab is given; reuses a scene object
    /// already named "FileRequestManager" instead of instantiating.
    /// </summary>
    public static GameObject Create(FileRequestManager prefab) {
        if (null != FileRequestManager.Instance) {
            return null;
        }
        if (null == prefab) {
            return null;
        }
        GameObject go = GameObject.Find("FileRequestManager");
        if (null == go) {
            var obj = GameObject.Instantiate(prefab) as FileRequestManager;
            go = obj.gameObject;
            go.name = "FileRequestManager";
        }
        return go;
    }

    void Awake() {
        // Registers the singleton and clears the static URLs and callbacks, so callbacks must be
        // assigned after this Awake has run.
        GameObject.DontDestroyOnLoad(this);
        
        mInstance = this;

        ActionRootUrl = null;
        DownloadRootUrl = null;
        timeOutCallback = null;
        failedCallback = null;
        retryCallback = null;

        mCancelRequestList = new List<bool>(listCount);
        mStateList = new List<State>(listCount);
        mRequestList = new List<List<Net.UrlRequest>>(listCount);
        mExecuteList = new List<List<Net.UrlRequest>>(listCount);
        for (int i = 0; i < listCount; ++i) {
            mRequestList.Add(new List<Net.UrlRequest>(this.requestListSize));
            mExecuteList.Add(new List<Net.UrlRequest>(this.requestListSize));
            mStateList.Add(State.Idle);
            mCancelRequestList.Add(false);
        }
    }

    void Update() {
    }
    
    public bool AddRequest(Net.UrlRequest req) {
        return this.AddRequest(req, 0);
    }

    public bool AddRequest(Net.UrlRequest req, int listIndex) {
        // Requests are refused while the queue runs, so the snapshot taken by BeginRequest never
        // changes underneath Execute.
        if (IsExecuting(listIndex)) {
            return false;
        }
        mRequestList[listIndex].Add(req);
        
        return true;
    }

    void ClearRequest(int listIndex) {
        if (IsExecuting(listIndex)) {
            return;
        }

        bool clear = true;
        // IsFailed covers both Failed and TimeOut here.
        if (IsFailed(listIndex) && !clearRequestAfterError) {
            clear = false;
        }
        if (clear) {
            mRequestList[listIndex].Clear();
        }
    }

    bool StateTestAll(State target) {
        foreach (State state in mStateList) {
            if (target == state) {
                return true;
            }
        }
        return false;
    }
    public bool IsExecuting() {
        return StateTestAll(State.Execute);
    }
    /// <summary>
    /// Throws if listIndex is outside the listCount queues.
    /// </summary>
    public bool IsExecuting(int listIndex) {
        if (State.Execute == mStateList[listIndex]) {
            return true;
        }
        return false;
    }

    public State GetState(int listIndex) {
        return mStateList[listIndex];
    }

    /// <summary>
    /// Checks only State.Failed across queues, unlike IsFailed(listIndex), which also treats
    /// TimeOut as failure.
    /// </summary>
    public bool IsFailed() {
        return StateTestAll(State.Failed);
    }
    public bool IsFailed(int listIndex) {
        if (State.Failed == mStateList[listIndex]) {
            return true;
        }
        if (State.TimeOut == mStateList[listIndex]) {
            return true;
        }
        return false;
    }

    public void Cancel(int listIndex) {
        // The flag is read only before each request starts, so the current request still finishes;
        // Execute resets it when the queue ends.
        mCancelRequestList[listIndex] = true;
    }

    public void CancelAll() {
        for (int i = 0; i < mCancelRequestList.Count; ++i) {
            this.Cancel(i);
        }
    }

    public void BeginRequest() {
        this.BeginRequest(0);
    }
    public void BeginRequest(int listIndex) {
        if (0 == mRequestList[listIndex].Count) {
            return;
        }
        if (IsExecuting(listIndex)) {
            return;
        }

        // Copies the pending list into the execute list, so ClearRequest can later decide on its
        // own whether the pending requests are kept.
        mExecuteList[listIndex].Clear();
        foreach (Net.UrlRequest req in mRequestList[listIndex]) {
            mExecuteList[listIndex].Add(req);
        }

        mStateList[listIndex] = State.Execute;
        // The coroutine is started by its method name, so renaming Execute breaks this call.
        StartCoroutine("Execute", listIndex);
    }

    public void Request(Net.UrlRequest req, int listIndex) {
        if (AddRequest(req, listIndex)) {
            BeginRequest(listIndex);
        }
    }

    IEnumerator Execute(int listIndex) {
        List<LanbeTix.Net.UrlRequest> list = mExecuteList[listIndex];
        State resultState = State.Idle;

        foreach (var req in list) { // multi request
            if (mCancelRequestList[listIndex]) {
                break;
            }

            bool exec = true;
            // Each request restarts its retry counter, which IsRetry compares against retryCount.
            req.retryCount = 0;

            while (exec) { // single request
                if (emulation) {
                    req.SetEmulation(true);
                    req.SetEmulationWait(this.emulationWait);
                }

                req.Request();

                float elapsedTime = 0.0f;
                while (!req.IsDone()) { // wait
                    yield return new WaitForSeconds(this.execWait);

                    elapsedTime += this.execWait;
                    // With timeOut 40 and execWait 0.1, the timeout fires after about 400 polls.
                    if (this.timeOut <= elapsedTime) {
                        req.TimeOut();
                        break;
                    }
                }

                if (IsTimeOut(req)) {
                    if (null != FileRequestManager.timeOutCallback) {
                        FileRequestManager.timeOutCallback();
                    }

                    resultState = State.TimeOut;
                    exec = false;
                } else {
                    var isResult = true;
                    // Result handling is skipped for a failed attempt that will be retried, so it
                    // runs only on success or on the final failure.
                    if (!IsSucceeded(req) && IsRetry(req)) {
                        isResult = false;
                    }

                    if (isResult) {
                        req.ResultPreProcess();
                        while (!req.Result()) {
                            yield return new WaitForSeconds(this.execWait);
                        }
                        req.ResultPostProcess();
                    }

                    if (IsSucceeded(req)) { // succeed
                        exec = false;
                    } else { // failed
                        if (IsRetry(req)) {
                            // Trace with retryCount 3: attempts at counters 0, 1 and 2 fail and
                            // retry, and at 3 IsRetry is false, so the failure callback fires and
                            // the state becomes Failed.
                            ++req.retryCount;
                            if (null != FileRequestManager.retryCallback) {
                                FileRequestManager.retryCallback(req);
                            }
                        } else {
                            if (null != FileRequestManager.failedCallback) {
                                FileRequestManager.failedCallback(req);
                            }
                            resultState = State.Failed;
                            exec = false;
                        }
                    }
                }

                // The request is disposed after every attempt, including before a retry re-sends
                // the same object.
                req.Dispose();

                if (State.Idle != resultState) {
                    // resultState is never reset inside the loop, so once one request fails or
                    // times out, each later request in the list gets a single attempt.
                    break;
                }
            }
        }
        // Moves the queue out of Execute, which lets AddRequest and BeginRequest work on it again.
        mStateList[listIndex] = resultState;

        list.Clear();
        ClearRequest(listIndex);
        mCancelRequestList[listIndex] = false;
    }

    bool IsRetry(Net.UrlRequest req) {
        // Retries stop once the request's counter reaches the configured retryCount.
        if (this.retryCount == req.retryCount) {
            return false;
        }
        return true;
    }

    bool IsTimeOut(Net.UrlRequest req) {
        if (TestMode.TimeOut == this.testMode) {
           return true;
        }
        if (req.IsTimeOut()) {
            return true;
        }
        return false;
    }
    
    bool IsSucceeded(Net.UrlRequest req) {
        if (TestMode.Fail == this.testMode) {
            return false;
        }
        if (!req.IsSucceeded()) {
            return false;
        }
        return true;
    }

	public int GetRequestCount(int listIndex) {
        return mRequestList[listIndex].Count;
	}
}

/**
 * End of File. 
 */
}
