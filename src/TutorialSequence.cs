/*
 * Runs a scripted demo tutorial as a straight chain of phases. Gameplay reports each phase the
 * player completes to RegisterDemoTutorialEvent. If the report matches currentDemoPhase, it
 * advances to the next phase and starts that phase's coroutine. Most phase coroutines play a voice
 * clip, lock input for most of its length, and change player values, the store, control diagrams
 * or node highlights. capturedNode is set when the second hack starts and is used later for the Y
 * diagram and the final highlight shrink. Events only count when CS.demoTutorialMode was already
 * set at Awake.
 */
using UnityEngine;
using System.Collections;

public class TutorialSequence : MonoBehaviour {
    public GameObject ControlDiagramA;
    public GameObject ControlDiagramB;
    public GameObject ControlDiagramY;
    public GameObject ControlDiagramRT;
    
    public AudioClip TutorialClip1;
    public AudioClip TutorialClip2;
    public AudioClip TutorialClip3;
    public AudioClip TutorialClip4;
    public AudioClip TutorialClip5;
    public AudioClip TutorialClip6;
    public AudioClip TutorialClip7;
    public AudioClip TutorialClip8;
    public AudioClip TutorialClip9;
    public AudioClip TutorialClip10;
    public AudioClip TutorialClip11;
    public AudioClip TutorialClip12;
    public AudioClip TutorialClip13;
    public AudioClip TutorialClip14;
    
    /// <summary>
    /// The phase whose completion is awaited; reports of any other phase are ignored.
    /// </summary>
    [System.NonSerialized] public DemoTutPhase currentDemoPhase;
    /// <summary>
    /// Set only in Awake, so demo mode turned on later does not start the tutorial.
    /// </summary>
    [System.NonSerialized] public bool demoTutorialEngaged = false;

    /// <summary>
    /// Set to true by AdjustVirusPosition.
    /// </summary>
    [System.NonSerialized] public bool adjustedVirusPos = false;
    /// <summary>
    /// The node the player was in when the second hack phase began.
    /// </summary>
    [System.NonSerialized] public Node capturedNode;
    
    void Awake () {
        if (CS.demoTutorialMode) {
            demoTutorialEngaged = true;
        }
    }
    
    public void RegisterDemoTutorialEvent (DemoTutPhase completedPhase) {
        if (demoTutorialEngaged) {
            // Repeated or out-of-order reports are dropped, so each phase advances at most once.
            if (completedPhase == currentDemoPhase) {   // we expect this event
                if (completedPhase == DemoTutPhase.Start) {
                    currentDemoPhase = DemoTutPhase.Welcome;
                    StartCoroutine(WelcomePhaseStart());
                }
                else if (completedPhase == DemoTutPhase.Welcome) {
                    currentDemoPhase = DemoTutPhase.EnterFirstNode;
                    StartCoroutine(EnterFirstNodePhaseStart());
                }
                else if (completedPhase == DemoTutPhase.EnterFirstNode) {
                    currentDemoPhase = DemoTutPhase.FireFirstHack;
                    StartCoroutine(FireFirstHackPhaseStart());
                }
                else if (completedPhase == DemoTutPhase.FireFirstHack) {
                    currentDemoPhase = DemoTutPhase.CaptureFirstNode;
                    StartCoroutine(CaptureFirstNodePhaseStart());
                }
                else if (completedPhase == DemoTutPhase.CaptureFirstNode) {
                    currentDemoPhase = DemoTutPhase.ExitFirstNode;
                    StartCoroutine(ExitFirstNodePhaseStart());
                }
                else if (completedPhase == DemoTutPhase.ExitFirstNode) {
                    currentDemoPhase = DemoTutPhase.PurchaseExploits;
                    StartCoroutine(PurchaseExploitsPhaseStart());
                }
                else if (completedPhase == DemoTutPhase.PurchaseExploits) {
                    currentDemoPhase = DemoTutPhase.EnterSecondNode;
                    StartCoroutine(EnterSecondNodePhaseStart());
                }
                else if (completedPhase == DemoTutPhase.EnterSecondNode) {
                    currentDemoPhase = DemoTutPhase.FireSecondHack;
                    StartCoroutine(FireSecondHackPhaseStart());
                }
                else if (completedPhase == DemoTutPhase.FireSecondHack) {
                    currentDemoPhase = DemoTutPhase.FailSecondHack;
                    StartCoroutine(FailSecondHackPhaseStart());
                }
                else if (completedPhase == DemoTutPhase.FailSecondHack) {
                    currentDemoPhase = DemoTutPhase.CaptureSecondNode;
                    StartCoroutine(CaptureSecondNodePhaseStart());
                }
                else if (completedPhase == DemoTutPhase.CaptureSecondNode) {
                    currentDemoPhase = DemoTutPhase.ExitSecondNode;
                    StartCoroutine(ExitSecondNodePhaseStart());
                }
                else if (completedPhase == DemoTutPhase.ExitSecondNode) {
                    currentDemoPhase = DemoTutPhase.PurchaseVirus;
                    StartCoroutine(PurchaseVirusPhaseStart());
                }
                else if (completedPhase == DemoTutPhase.PurchaseVirus) {
                    currentDemoPhase = DemoTutPhase.FireVirus;
                    StartCoroutine(FireVirusPhaseStart());
                }
                else if (completedPhase == DemoTutPhase.FireVirus) {
                    currentDemoPhase = DemoTutPhase.FireLogicBomb;
                    StartCoroutine(FireLogicBombPhaseStart());
                }
                else if (completedPhase == DemoTutPhase.FireLogicBomb) {
                    currentDemoPhase = DemoTutPhase.DestructoSequence;
                    StartCoroutine(DestructoSequencePhaseStart());
                }
                else if (completedPhase == DemoTutPhase.DestructoSequence) {
                    // End starts no coroutine and has no branch of its own, so later reports
                    // change nothing.
                    currentDemoPhase = DemoTutPhase.End;
                
                }
            }            
        }
    }
    
    IEnumerator WelcomePhaseStart () {
        yield return new WaitForSeconds(2.5f);
        CS.player.audio.VoiceSource.clip = TutorialClip1;
        CS.player.audio.VoiceSource.Play();
        // Passing the clip length minus one second leaves the last second of the clip unlocked, so
        // a 10-second clip passes 9.
        CS.LockInput(TutorialClip1.length - 1f);
        // Money is reset to 0 and prices are set to 1, 4, 8 and 32 for hack, virus, crack and
        // worm.
        CS.player.money = 0f;
        CS.player.hackCost = 1f;
        CS.player.virusCost = 4f;
        CS.player.crackCost = 8f;
        CS.player.wormCost = 32f;
    }
    
    IEnumerator EnterFirstNodePhaseStart () {
        yield return new WaitForSeconds(1f);
        CS.player.audio.VoiceSource.clip = TutorialClip2;
        CS.player.audio.VoiceSource.Play();
        // This phase passes two seconds less than the clip length.
        CS.LockInput(TutorialClip2.length - 2f);
        
        // Level 1 highlights show only once the whole clip has played after the 1-second opening
        // wait.
        yield return new WaitForSeconds(TutorialClip2.length);
        DeployLevel1NodeHighlights();
    }
    
    IEnumerator FireFirstHackPhaseStart () {
        yield return new WaitForSeconds(0f);
        CS.player.audio.VoiceSource.clip = TutorialClip3;
        CS.player.audio.VoiceSource.Play();
        CS.LockInput(TutorialClip3.length - 1f);
        // The node the player is in gets a bounty of 3.25.
        CS.player.currentNode.bounty = 3.25f;
    }
    
    IEnumerator CaptureFirstNodePhaseStart () {
        yield return new WaitForSeconds(0f);
        CS.player.audio.VoiceSource.clip = TutorialClip4;
        // No input lock here, so the player stays in control while this clip plays.
        CS.player.audio.VoiceSource.Play();
    }
    
    IEnumerator ExitFirstNodePhaseStart () {
        yield return new WaitForSeconds(0f);
        CS.player.audio.VoiceSource.clip = TutorialClip5;
        CS.player.audio.VoiceSource.Play();
        CS.LockInput(TutorialClip5.length - 1f);
        
        // Dropping y gives the horizontal direction from the world origin toward the node.
        Vector3 flatDirection = new Vector3(CS.player.currentNode.transform.position.x, 0f, CS.player.currentNode.transform.position.z);
        ControlDiagramB.transform.localScale = Vector3.zero;
        // The diagram sits 0.8 radius along that direction and 0.4 radius up from the player;
        // radius 2 gives 1.6 across and 0.8 up.
        ControlDiagramB.transform.position = CS.player.transform.position + flatDirection.normalized * CS.player.currentNode.radius * 0.8f + new Vector3(0f, .4f, 0f) * CS.player.currentNode.radius;
        ControlDiagramB.transform.LookAt(CS.player.transform);
        // After a 4-second delay it grows to 0.5 times the node radius, which is 1 for radius 2.
        iTween.ScaleTo(ControlDiagramB, iTween.Hash("scale", Vector3.one * 0.1f * CS.player.currentNode.radius * 5f, "time", 1, "delay", 4));
    }
    
    IEnumerator PurchaseExploitsPhaseStart () {
        yield return new WaitForSeconds(4f);
        CS.player.audio.VoiceSource.clip = TutorialClip6;
        CS.player.audio.VoiceSource.Play();
        CS.LockInput(TutorialClip6.length - 1f);
        // The store opens once the 4-second wait ends.
        CS.master.storeUI.OpenStore();
    }
    
    IEnumerator EnterSecondNodePhaseStart () {
        yield return new WaitForSeconds(0.5f);
        CS.player.audio.VoiceSource.clip = TutorialClip7;
        CS.player.audio.VoiceSource.Play();
        CS.LockInput(TutorialClip7.length - 1f);
        // The store opened by the previous phase is closed here.
        CS.master.storeUI.CloseStore();
        yield return new WaitForSeconds(TutorialClip7.length - 1f);
        // Highlights for level 2 and up appear one second before the clip ends.
        DeployHigherLevelNodeHighlights();
    }
    
    IEnumerator FireSecondHackPhaseStart () {
        yield return new WaitForSeconds(0f);
        CS.player.audio.VoiceSource.clip = TutorialClip8;
        CS.player.audio.VoiceSource.Play();
        CS.LockInput(TutorialClip8.length - 1f);
        
        capturedNode = CS.player.currentNode;
        // The node is kept for FireVirus and DestructoSequence, which read it later.
        capturedNode.bounty = 4f;
    }
    
    IEnumerator FailSecondHackPhaseStart () {
        // Plays nothing and locks nothing; the sequence waits for a FailSecondHack report to move
        // on.
        yield return new WaitForSeconds(0f);
    }
    
    IEnumerator CaptureSecondNodePhaseStart () {
        yield return new WaitForSeconds(0f);
        CS.player.audio.VoiceSource.clip = TutorialClip9;
        CS.player.audio.VoiceSource.Play();
    }
    
    IEnumerator ExitSecondNodePhaseStart () {
        yield return new WaitForSeconds(0f);
        CS.player.audio.VoiceSource.clip = TutorialClip10;
        CS.player.audio.VoiceSource.Play();
        // Repeats the B diagram placement of ExitFirstNode, with two seconds less than the clip
        // locked.
        CS.LockInput(TutorialClip10.length - 2f);
        
        Vector3 flatDirection = new Vector3(CS.player.currentNode.transform.position.x, 0f, CS.player.currentNode.transform.position.z);
        ControlDiagramB.transform.localScale = Vector3.zero;
        ControlDiagramB.transform.position = CS.player.transform.position + flatDirection.normalized * CS.player.currentNode.radius * 0.8f + new Vector3(0f, .4f, 0f) * CS.player.currentNode.radius;
        ControlDiagramB.transform.LookAt(CS.player.transform);
        iTween.ScaleTo(ControlDiagramB, iTween.Hash("scale", Vector3.one * 0.1f * CS.player.currentNode.radius * 5f, "time", 1, "delay", 4));
    }
    
    IEnumerator PurchaseVirusPhaseStart () {
        yield return new WaitForSeconds(4f);
        CS.player.audio.VoiceSource.clip = TutorialClip11;
        CS.player.audio.VoiceSource.Play();
        CS.LockInput(TutorialClip11.length - 1f);
        CS.master.storeUI.OpenStore();
        
    }
    
    IEnumerator FireVirusPhaseStart () {
        yield return new WaitForSeconds(0.5f);
        CS.player.audio.VoiceSource.clip = TutorialClip12;
        CS.player.audio.VoiceSource.Play();
        CS.LockInput(TutorialClip12.length - 1f);
        CS.master.storeUI.CloseStore();
        
        ControlDiagramY.transform.localScale = Vector3.zero;
        // The sum of node position, one radius up and 2 units up is scaled by 0.9 toward the world
        // origin. A node at (10, 0, 0) of radius 1 gives (9, 2.7, 0).
        ControlDiagramY.transform.position = (capturedNode.transform.position + new Vector3(0f, 1f, 0f) * capturedNode.radius + new Vector3(0f, 2f, 0f)) * 0.9f;
        ControlDiagramY.transform.LookAt(CS.player.transform);
        
        // After a 3-second delay the diagram grows to scale 6.
        iTween.ScaleTo(ControlDiagramY, iTween.Hash("scale", Vector3.one * 1.2f * 5f, "time", 1, "delay", 3));
        
        // The captured node's highlight is shown again at 3.5 so the player knows where to fire.
        capturedNode.NodeHighlight.SetActive(true);
        iTween.ScaleTo(capturedNode.NodeHighlight, iTween.Hash("scale", Vector3.one * 3.5f, "time", 1, "islocal", true));
    }
    
    IEnumerator FireLogicBombPhaseStart () {
        yield return new WaitForSeconds(4f);
        CS.player.audio.VoiceSource.clip = TutorialClip13;
        CS.player.audio.VoiceSource.Play();
        CS.LockInput(TutorialClip13.length - 1f);
        
        yield return new WaitForSeconds(2f);
        // The logic bomb is added two seconds after its clip starts.
        CS.player.SpawnAndAddLogicBomb();
    }
    
    IEnumerator DestructoSequencePhaseStart () {
        yield return new WaitForSeconds(0f);
        CS.player.audio.VoiceSource.clip = TutorialClip14;
        CS.player.audio.VoiceSource.Play();
        // Unlike the other phases, the whole clip length is passed to the input lock.
        CS.LockInput(TutorialClip14.length);
        
        CS.player.GlitchOut(1f, 15f, 2f);
        CS.player.crosshair.gameObject.SetActive(false);
        // The highlight shrinks linearly to zero over one second, and iTween then calls Deactivate
        // on CS.master's object with the highlight as its argument.
        iTween.ScaleTo(capturedNode.NodeHighlight, iTween.Hash("scale", Vector3.zero, "time", 1, "islocal", true, "oncomplete", "Deactivate", "oncompletetarget", CS.master.gameObject, "oncompleteparams", capturedNode.NodeHighlight, "easetype", iTween.EaseType.linear));
    }
    
    public void AdjustVirusPosition (GameObject virus) {
        // The virus moves in world space over 1.5 seconds, and CS.virusCrosshairdist is set to
        // 0.6.
        adjustedVirusPos = true;
        // These checks only print and do not stop the move.
        if (gameObject == null) { print("oh no"); }
        else if (gameObject.transform.parent == null) { print("oh no!!!"); }
        // Target is an offset rotated by the player's rotation and added to the player's position
        // in world space.
        iTween.MoveTo(virus, iTween.Hash("position", CS.player.transform.position + CS.player.transform.rotation * new Vector3(0f, -0.6f, 0.5f), "time", 1.5f, "islocal", false, "easetype", iTween.EaseType.easeInOutQuad));
        CS.virusCrosshairdist = 0.6f;
    }
    
    public void DeployLevel1NodeHighlights () {
        // Any object tagged "node" without a Node component is skipped.
        GameObject[] allNodes = GameObject.FindGameObjectsWithTag("node");
        
        for (int i = 0; i < allNodes.Length; i++) {
            Node eNode = allNodes[i].GetComponent<Node>();
            if (eNode != null) {
                if (eNode.level == 1) {
                    eNode.NodeHighlight.SetActive(true);
                    // Highlights grow in local space to 3.5 over one second.
                    iTween.ScaleTo(eNode.NodeHighlight, iTween.Hash("scale", Vector3.one * 3.5f, "time", 1, "islocal", true));
                }
            }
        }
    }
    
    public void DeployHigherLevelNodeHighlights () {
        GameObject[] allNodes = GameObject.FindGameObjectsWithTag("node");
        
        for (int i = 0; i < allNodes.Length; i++) {
            Node eNode = allNodes[i].GetComponent<Node>();
            if (eNode != null) {
                if (eNode.level >= 2) {
                    eNode.NodeHighlight.SetActive(true);
                    // Higher-level highlights grow slightly larger, to 3.65.
                    iTween.ScaleTo(eNode.NodeHighlight, iTween.Hash("scale", Vector3.one * 3.65f, "time", 1, "islocal", true));
                }
            }
        }
    }
    
    public void RetractAllNodeHighlights () {
        GameObject[] allNodes = GameObject.FindGameObjectsWithTag("node");
        
        for (int i = 0; i < allNodes.Length; i++) {
            Node eNode = allNodes[i].GetComponent<Node>();
            if (eNode != null) {
                    // Every node's highlight shrinks over half a second, including ones never
                    // shown, and CS.master's Deactivate then receives it.
                    iTween.ScaleTo(eNode.NodeHighlight, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "islocal", true, "oncomplete", "Deactivate", "oncompletetarget", CS.master.gameObject, "oncompleteparams", eNode.NodeHighlight, "easetype", iTween.EaseType.linear));
            }
        }
    }
}
