/*
 * Draws falling columns of characters on a 120 by 120 grid placed zDist ahead, using a fixed pool
 * of 1500 letter objects made at Awake. Every 0.075 seconds each line steps down one row and
 * places a fresh glowing lead letter there. Then every active letter picks a character, partly by
 * raycasting from the pointer, and counts down its life. The letters list also records age:
 * spawned letters move to the front and killed ones to the back, so the back holds hidden or
 * oldest letters for reuse. grid maps each cell to the list node of the letter in it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataView : MonoBehaviour {


    public GameObject LetterPrefab;
    public GameObject Background;
    
    /// <summary>
    /// Front is newest, back is hidden or oldest; spawning takes from the back.
    /// </summary>
    private LinkedList<DataViewLetterData> letters = new LinkedList<DataViewLetterData>();
    private int letterIndex;
    
    private float letterSize = 1f;

    private float tickLength = 0.075f;
    private float tickTimeLeft = 0.05f;
    
    private int maxLetters = 1500;
    private int numLines = 500;
    
    private List<DataViewLine> lines;
    
    private int xNum = 120;
    private int yNum = 120;
    /// <summary>
    /// A cell holds the pool node of its letter, or null when empty.
    /// </summary>
    private LinkedListNode<DataViewLetterData>[,] grid;
    
    private int lineLengthAvg = 20;
    private int lineLengthVariation = 10;
    
    private int letterLifeAvg = 15;
    private int letterLifeVariation = 5;
    
    private float zDist = 50f;
    
    void Awake () {
        // The grid must exist before InitPools, because its final UpdateLines call can read it.
        grid = new LinkedListNode<DataViewLetterData>[xNum, yNum];
        InitPools();
    }

	// Use this for initialization
	void Start () {
	   
	}
	
	public void Reset () {
	   // A fresh grid drops all cell links, and every letter is hidden while keeping its list
	   // position, so later spawns reuse them from the back as before.
	   grid = new LinkedListNode<DataViewLetterData>[xNum, yNum];
	   foreach (DataViewLetterData letterdata in letters) {
	       letterdata.letter.SetActive(false);
	   }
	   
	   lines = new List<DataViewLine>(numLines);
       for (int i = 0; i < numLines; i++) {
            lines.Add(new DataViewLine());
        }
	}
	
	public void SetZDist (float z) {
	    zDist = z;
	    foreach (DataViewLetterData letterdata in letters) {
	        // Scale is relative to a distance of 50, so zDist 100 doubles each letter, which
	        // matches the positions that grow linearly with zDist.
	        letterdata.letter.transform.localScale = Vector3.one * zDist / 50f;
	    }
	}
    
    private void InitPools () {
        for (int i = 0; i < maxLetters; i++) {
            DataViewLetterData letterdata = new DataViewLetterData();
            
            GameObject letterobj = (GameObject)Instantiate(LetterPrefab);
            letterobj.SetActive(false);
            letterobj.transform.parent = gameObject.transform;
            
            letterdata.letter = letterobj;
            
            letters.AddLast(letterdata);
        }
        
        lines = new List<DataViewLine>(numLines);
        for (int i = 0; i < numLines; i++) {
            lines.Add(new DataViewLine());
        }
        
        // Freshly made lines sit at row 0, so this first pass places no letters. It only counts
        // each line toward its first respawn.
        UpdateLines();
    }
    

    void Update () {
        tickTimeLeft -= Time.deltaTime;
        
        // Lines advance before letters update, so a new lead letter gets its glowing character and
        // loses one tick of life in the same step it appears.
        if (tickTimeLeft <= 0) {
            tickTimeLeft = tickLength;
            
            UpdateLines();
            UpdateLetters();
        }
    }
    
    private void UpdateLines () {
        foreach (DataViewLine line in lines) {
           UpdateLine(line); 
        }
    }
    
    private void UpdateLine (DataViewLine line) {
        line.yIndex -= 1;
        // Row 0 is never drawn; a line that has run below row 1 only counts down until it
        // respawns.
        if (line.yIndex > 0) {
            // An occupied cell first has its old letter recycled, so no cell ever holds two
            // letters.
            if (grid[line.xIndex, line.yIndex] != null) {
                KillLetterDataInPool(grid[line.xIndex, line.yIndex]);
            }
            
            // Life is 15 - 2 + Range(0, 6), which is 13 to 18 ticks.
            int ticksToLive = letterLifeAvg - letterLifeVariation / 2 + Random.Range(0, letterLifeVariation + 1);
            
            SpawnLetterDataFromPool(line.xIndex, line.yIndex, ticksToLive);
            
        } 
        
        line.lettersLeft -= 1;
        if (line.lettersLeft <= 0) {
            RespawnLine(line);
        }
    }
    
    private void RespawnLine (DataViewLine line) {
        // Length is 20 - 5 + Range(0, 11), which is 15 to 25 letters.
        line.lettersLeft = lineLengthAvg - lineLengthVariation / 2 + Random.Range(0, lineLengthVariation + 1);
        // Up to 100 tries look for a start cell without a lead letter; if all fail, the last try
        // is kept.
        for (int i = 0; i < 100; i++) {
            Vector2 spawnPoint = Random.insideUnitCircle;
            spawnPoint *= Random.value;
            // A point in the unit circle shrunk by a random factor clusters starts toward the
            // centre. x spans about 0 to 120, and y starts at about 20 or more so the line has
            // rows left to fall through.
            line.xIndex = (int)(spawnPoint.x * (xNum / 2) + xNum / 2);
            line.yIndex = (int)(spawnPoint.y * ((yNum - lineLengthAvg) / 2) + (yNum - lineLengthAvg) / 2) + lineLengthAvg;
            // leadLetter stays true only until the letter's first UpdateLetter.
            if (grid[line.xIndex, line.yIndex] == null || !grid[line.xIndex, line.yIndex].Value.leadLetter) {
                break;
            }
        }
    }
    
    private void UpdateLetters () {
        int count = 0;
        foreach (DataViewLetterData letterdata in letters) {
            if (letterdata.letter.activeSelf) {
                UpdateLetter(letterdata);
            }
        }
        
        // The walk goes back to front and saves Previous before any kill, because a kill moves the
        // node to the back and would otherwise break the walk.
        LinkedListNode<DataViewLetterData> node = letters.Last;
        LinkedListNode<DataViewLetterData> previous = null;
        
        while (node != null) {
            count += 1;
            // A walk longer than 1600 steps prints a message and stops the pass.
            if (count > maxLetters + 100) {
                print ("errorz r nsane2: " + count);
                return;
            }
            previous = node.Previous;
            if (node.Value.letter.activeSelf && node.Value.ticksLeft <= 0) {
                KillLetterDataInPool(node);
            }
            
            node = previous;
        }
    }
    
    private void UpdateLetter (DataViewLetterData letterdata) {
        RaycastHit hit;
        Vector3 camPosition = CS.master.pointer.transform.position;
        // Half the time a ray from the pointer through the letter decides its character: 'f' for a
        // Node with moneyLevel above zero, 'a' for other Nodes and '2' for any other collider. A
        // miss, or the other half of the time, shows '0' or '1' at random.
        if (Random.value < 0.5f && Physics.Raycast(new Ray(camPosition, letterdata.letter.transform.position - camPosition), out hit)) {
            Node node = hit.collider.gameObject.GetComponent<Node>();
            if (node != null) {
                if (node.moneyLevel > 0) {
                    SetChar(letterdata, 'f');
                } else {
                    SetChar(letterdata, 'a');
                }
            } else {
                SetChar(letterdata, '2');
            }
            
        } else {
            if (Random.value < 0.5f) {
                SetChar(letterdata, '0');
            } else {
                SetChar(letterdata, '1');
            }
        }
        
        letterdata.leadLetter = false;
        letterdata.ticksLeft--;
    }
    
    private void SetChar(DataViewLetterData letterdata, char target) {
        if (letterdata.leadLetter) {
            // Each character has its own shared material in CS.master.mats, with a glow variant
            // used only for lead letters.
            letterdata.letter.renderer.sharedMaterial = CS.master.mats.DataViewGlowMatDictionary[target];
        } else {
            letterdata.letter.renderer.sharedMaterial = CS.master.mats.DataViewMatDictionary[target];
        }
        letterdata.displayChar = target;
    }
    
    private Vector3 GetPositionFromArrayCoords (int x, int y) {
        // Indices 0 to 120 map to -0.5 to 0.5 of 3 times zDist, so at zDist 50 the grid spans -75
        // to 75 units.
        float xpos = ((float)x / xNum - 0.5f) * 3f * zDist;
        float ypos = ((float)y / yNum - 0.5f) * 3f * zDist;
        
        return new Vector3(xpos, ypos, zDist);
    }
    
    private DataViewLetterData SpawnLetterDataFromPool (int x, int y, int ticksToLive) {
        // The back node is a hidden letter when one exists; otherwise the oldest active letter is
        // taken from wherever it was.
        LinkedListNode<DataViewLetterData> node = letters.Last;
        letters.Remove(node);
        letters.AddFirst(node);
        
        DataViewLetterData letterdata = node.Value;
        // A stolen letter leaves its old cell.
        if (grid[letterdata.x, letterdata.y] == node) {
            grid[letterdata.x, letterdata.y] = null;
        }
        letterdata.ticksLeft = ticksToLive;
        letterdata.leadLetter = true;
        letterdata.letter.SetActive(true);
        letterdata.letter.transform.localPosition = GetPositionFromArrayCoords(x, y);
        
        letterdata.x = x;
        letterdata.y = y;
        
        // The new cell is registered only after any old cell of this node was cleared.
        grid[x, y] = node;
        
        return letterdata;
    }
    
    private void KillLetterDataInPool (LinkedListNode<DataViewLetterData> node) {
        // The node goes to the back, where the next spawn will pick it up first.
        grid[node.Value.x, node.Value.y] = null;
        
        letters.Remove(node);
        letters.AddLast(node);
        node.Value.letter.SetActive(false);
    }
    
}

public class DataViewLetterData {
    public int ticksLeft;
    public GameObject letter;
    public bool leadLetter;
    
    public char displayChar = '0';
    public int x;
    public int y;
    
    public DataViewLetterData () {
        // New letters start as lead letters.
        leadLetter = true;
        ticksLeft = 10;
    }
}

public class DataViewLine {
    public int lettersLeft;
    public int xIndex;
    public int yIndex;
    
    public DataViewLine () {
        // New lines start at row 0 with 0 to 19 letters left, so they stay empty and respawn at
        // staggered ticks.
        lettersLeft = Random.Range(0, 20);
    }
}
