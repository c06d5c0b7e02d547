/*
 * Plays a scripted logbook as a queue of actions: typing text one character per frame, waiting for
 * a Next button, or loading a scene. Actions come from a LogbookAsset handed over through
 * LogbookDataHolder's static field, otherwise from a short default list. Each frame Logbook.Update
 * advances the current action and, once it reports done, StartNextLogbookAction ends it and starts
 * the next. The single shared button is wired to an action's OnClick only between its StartAction
 * and EndAction, so a click reaches only the running action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Logbook : MonoBehaviour
{
    [System.Serializable]
    public abstract class LogbookAction {
        public enum LogbookActionType
        {
            Text,
            AwaitNextButton,
            LoadScene,
        }
        
        /// <summary>
        /// Called once when the action becomes current, before any UpdateAction.
        /// </summary>
        public abstract void StartAction();

        public abstract void UpdateAction();

        /// <summary>
        /// Called when the action is replaced; Logbook does not use the returned value.
        /// </summary>
        public abstract bool EndAction();

        public abstract bool IsDone();

        /// <summary>
        /// All actions reach the UI through the static instance, which Awake sets before any Start
        /// runs.
        /// </summary>
        public static Logbook logbook { get { return Logbook.instance; } }

        public abstract LogbookActionType GetActionType();

        /// <summary>
        /// Builds a fresh action for a given kind; values outside the enum fall back to an empty
        /// text action.
        /// </summary>
        public static LogbookAction CreateNewOfType(LogbookActionType type)
        {
            switch (type)
            {
                case LogbookActionType.Text:
                    return new TextLogbookAction("");
                case LogbookActionType.AwaitNextButton:
                    return new AwaitNextButtonLogbookAction();
                case LogbookActionType.LoadScene:
                    return new LoadSceneLogbookAction();
                default:
                    return new TextLogbookAction("");
            }
        }
    }
    
    [System.Serializable]
    public class TextLogbookAction : LogbookAction
    {
        public string text;
        public int curChar;

        public override LogbookActionType GetActionType() { return LogbookActionType.Text; }

        public TextLogbookAction(string text="")
        {
            this.text = text;
            this.curChar = 0;
        }

        public override void StartAction()
        {
            curChar = 0;
        }

        /// <summary>
        /// Appends one character per frame, so typing speed follows frame rate.
        /// </summary>
        public override void UpdateAction()
        {
            if (IsDone())
            {
                return;
            }
            Debug.Log(text);
            Debug.Log(curChar);
            // Text is appended to whatever is already shown; earlier text stays until a Next click
            // with clearText empties it.
            logbook.text.text += text[curChar];
            curChar += 1;
        }

        public override bool EndAction()
        {
            return true;
        }

        /// <summary>
        /// An empty string is done at once, so Logbook moves on in the same frame it first updates
        /// it.
        /// </summary>
        public override bool IsDone() { return curChar >= text.Length; }
    }

    [System.Serializable]
    public class AwaitNextButtonLogbookAction : LogbookAction
    {
        bool isDone = false;
        [SerializeField]
        public bool clearText;

        public override LogbookActionType GetActionType() { return LogbookActionType.AwaitNextButton; }

        /// <summary>
        /// The default clears the page on click, which the default action list relies on between
        /// its messages.
        /// </summary>
        public AwaitNextButtonLogbookAction(bool clearText=true)
        {
            this.clearText = clearText;
        }

        public override void StartAction()
        {
            logbook.ShowButton("Next");
            logbook.button.onClick.AddListener(OnClick);
            // Reset so the action can be started again.
            isDone = false;
        }

        public override void UpdateAction()
        {

        }

        public override bool EndAction()
        {
            logbook.HideButton();
            logbook.button.onClick.RemoveListener(OnClick);
            return true;
        }

        public override bool IsDone() { return isDone; }

        /// <summary>
        /// Logbook.Update sees the finished state on its next frame and then calls EndAction.
        /// </summary>
        public void OnClick()
        {
            isDone = true;
            if (clearText)
            {
                logbook.text.text = "";
            }
        }
    }

    [System.Serializable]
    public class LoadSceneLogbookAction : LogbookAction
    {
        bool isDone = false;
        [SerializeField]
        public int sceneIndex;
        [SerializeField]
        public string buttonLabel;

        public override LogbookActionType GetActionType() { return LogbookActionType.LoadScene; }

        public override void StartAction()
        {
            logbook.ShowButton(buttonLabel);
            logbook.button.onClick.AddListener(OnClick);
            isDone = false;
        }

        public override void UpdateAction()
        {

        }

        public override bool EndAction()
        {
            logbook.HideButton();
            logbook.button.onClick.RemoveListener(OnClick);
            return true;
        }

        public override bool IsDone() { return isDone; }

        public void OnClick()
        {
            isDone = true;
            // The action finishes as the transition starts, so the logbook moves on while the
            // scene loads.
            SceneTransition.instance.ChangeScene(sceneIndex);
        }
    }

    public static Logbook instance;

    public TextMeshProUGUI text;
    public Button button;
    public TextMeshProUGUI buttonText;

    [HideInInspector]
    public LogbookAction[] actions = new LogbookAction[] { 
        new TextLogbookAction(){text="A critical error has occured."},
        new AwaitNextButtonLogbookAction(),
        new TextLogbookAction(){text="You will now be brought back to the main menu"},
    };

    public LogbookAction currentAction;
    public Queue<LogbookAction> remainingActions;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The handed-over asset is used once and cleared, so a later logbook without a holder
        // falls back to the defaults.
        if (LogbookDataHolder.nextLogbookAsset != null)
        {
            actions = LogbookDataHolder.nextLogbookAsset.actions;
            LogbookDataHolder.nextLogbookAsset = null;
        }

        // The queue is built from the array; its items are the same action objects, so their state
        // lives on them while they run.
        remainingActions = new Queue<LogbookAction>(actions);
        StartNextLogbookAction();
    }

    void Update()
    {
        // Null once the queue is empty, which leaves the logbook idle.
        if (currentAction == null)
        {
            return;
        }

        currentAction.UpdateAction();

        if (currentAction.IsDone())
        {
            StartNextLogbookAction();
        }
    }

    /// <summary>
    /// Ends the current action first so its button listener is removed before the next one adds its
    /// own; returns false when nothing was left to start.
    /// </summary>
    public bool StartNextLogbookAction()
    {
        if (currentAction != null)
        {
            currentAction.EndAction();
        }
        if (remainingActions.Count == 0)
        {
            currentAction = null;
            return false;
        }

        LogbookAction nextAction = remainingActions.Dequeue();
        currentAction = nextAction;
        nextAction.StartAction();
        return true;
    }

    public void ShowButton(string buttonLabel)
    {
        buttonText.text = buttonLabel;
        button.gameObject.SetActive(true);
    }

    public void HideButton()
    {
        button.gameObject.SetActive(false);
    }
}

[CreateAssetMenu(fileName = "LogbookAsset", menuName = "OdysseyProject/LogbookAsset", order = 0)]
public class LogbookAsset : ScriptableObject
{
    /// <summary>
    /// SerializeReference keeps each element's concrete action type when the asset is saved, so a
    /// mixed list survives.
    /// </summary>
    [SerializeReference]
    public Logbook.LogbookAction[] actions = new Logbook.LogbookAction[] { };
}

public class LogbookDataHolder : MonoBehaviour
{
    /// <summary>
    /// A static field keeps its value across scene loads, letting a holder pass an asset on to
    /// Logbook's Start.
    /// </summary>
    public static LogbookAsset nextLogbookAsset;

    public LogbookAsset asset;

    void Awake()
    { 
        nextLogbookAsset = asset;
    }
}
