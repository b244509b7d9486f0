/*
 * Runs a level's tutorial steps one at a time from a LevelGuideData list. Init stores the list and
 * rewinds to step 0. CheckDoGuide starts the current step: only its input squares stay
 * interactable, its view squares are highlighted, and a finger loops between two input squares.
 * ResetGuide ends that step, restores every square and moves to the next step. The guiding flag
 * makes the two calls alternate, since CheckDoGuide does nothing while a step runs and ResetGuide
 * does nothing when none does.
 */
using System.Collections.Generic;
using PribeZa.UI;
using UnityEngine;
using FruitGarden;
using DG.Tweening;

public class LevelGuideManager : MonoBehaviour
{
    public static LevelGuideManager Instance { get; private set; }

    private List<LevelGuideData> guideDataList;

    private int current = 0;

    [SerializeField]
    private GameObject guideMask;

    [SerializeField]
    private GameObject guideCameraObj;

    private Camera guideCamera;

    [SerializeField]
    private Transform guideCanvas;

    [SerializeField]
    private GameObject fingerPrefab;

    private GameObject fingerObj;

    public bool guiding { get; private set; }

    private Tweener fingerMove;

    private void Awake()
    {
        // The first instance to wake becomes Instance; later ones still set themselves up but stay
        // unregistered.
        if(Instance == null)
        {
            Instance = this;
        }

        // GameObject.Find only finds active objects, so an active object named GuideMask must
        // exist at Awake; it is then hidden.
        guideMask = GameObject.Find("GuideMask");
        guideMask.SetActive(false);

        // The finger is created once and reused by every step, and it is shown only while a step
        // runs.
        fingerObj = Instantiate(fingerPrefab, transform);
        fingerObj.transform.Find("sprite").gameObject.layer = LayerMask.NameToLayer("Guide");
        fingerObj.SetActive(false);

        guideCamera = guideCameraObj.GetComponent<Camera>();
    }

    public void Init(List<LevelGuideData> guideDataList)
    {
        current = 0;
        guiding = false;
        this.guideDataList = guideDataList;
    }

    public bool CheckDoGuide()
    {
        // Returns false and changes nothing when no list is set or a step is already running.
        if(guideDataList == null || guiding)
        {
            return false;
        }

        // Once every step is used, current equals Count and no more steps start.
        if(current < guideDataList.Count)
        {
            guiding = true;
            LevelGuideData guideData = guideDataList[current];
            List<Square> squares = FruitGarden.LevelManager.Instance.GetAllSquares();
            List<Square> inputSquares = GetSquares(guideData.inputPoints);
            List<Square> viewSquares = GetSquares(guideData.ViewPoints);

            fingerObj.SetActive(true);

            guideCameraObj.SetActive(true);
            // Copies the main camera's size so the guide camera's view has the same scale.
            guideCamera.orthographicSize = Camera.main.orthographicSize;

            for(int i = 0; i < squares.Count; i++)
            {
                Square square = squares[i];

                if(inputSquares.Contains(square))
                {
                    square.Interactable = true;

                    // Input squares that hold an item also show that item's tips; ResetGuide stops
                    // them.
                    if(square.MiddleItem != null) square.MiddleItem.ShowTips();

                } else
                {
                    square.Interactable = false;
                }

                if (viewSquares.Contains(square))
                {
                    square.DoGuide();
                } else
                {
                    square.ResetGuide();
                }
            }

            // The finger move is set only for exactly two input squares; otherwise the finger is
            // shown without a new move.
            if(inputSquares.Count == 2)
            {
                Square square1 = inputSquares[0];
                Square square2 = inputSquares[1];
                SetFingerAnimation(square1, square2);
            }

            return true;
        }
        return false;
    }

    public void SetFingerAnimation(Square square1, Square square2)
    {
        if(square1 == null || square2 == null)
        {
            return;
        }

        Debug.Log("square1 pos:" + square1.transform.position.ToString());
        Debug.Log("square2 pos:" + square2.transform.position.ToString());

        Vector3 posStart = square1.transform.position;
        Vector3 posEnd = square2.transform.position;

        // Starts from the square with the smaller row + col sum. Example: square1 at row 2, col 3
        // (sum 5) and square2 at row 1, col 3 (sum 4) swap, so the finger runs from square2 to
        // square1; equal sums keep square1 as the start.
        if(square1.row + square1.col > square2.row + square2.col)
        {
            posStart = square2.transform.position;
            posEnd = square1.transform.position;
        }
        
        Debug.Log("start pos:" + posStart.ToString());
        Debug.Log("end pos:" + posEnd.ToString());

        // Kills the previous loop before starting a new one.
        if(fingerMove != null)
        {
            fingerMove.Kill();
            fingerMove = null;
        }
        
        // The finger is placed at the start before tweening, so each loop begins from there.
        fingerObj.transform.position = posStart; 

        // A loop count of -1 repeats the move until it is killed.
        fingerMove = fingerObj.transform.DOMove(posEnd, 1.25f).SetLoops(-1);
    }

    public void ResetGuide()
    {
        if(guideDataList == null || !guiding)
        {
            return;
        }

        if(current < guideDataList.Count)
        {
            // The post-increment reads the running step and moves current to the next one, so a
            // later CheckDoGuide starts the following step.
            LevelGuideData guideData = guideDataList[current++];

            TTUIPage.ClosePage<GuidePage>();
            List<Square> squares = LevelManager.Instance.GetAllSquares();
            // The step's squares are looked up again from its points to stop the tips that
            // CheckDoGuide started.
            List<Square> inputSquares = GetSquares(guideData.inputPoints);
            List<Square> viewSquares = GetSquares(guideData.ViewPoints);

            if (fingerMove != null)
            {
                fingerMove.Kill();
                fingerMove = null;
            }

            fingerObj.SetActive(false);
            guideCameraObj.SetActive(false);

            for(int i = 0; i < inputSquares.Count; i++)
            {
                Square square = inputSquares[i];
                if(square != null && square.MiddleItem != null)
                {
                    square.MiddleItem.StopTips();
                }
            }

            for (int i = 0; i < squares.Count; i++)
            {
                Square square = squares[i];
                // Every square is made interactable again and unhighlighted, whatever the step
                // changed.
                square.Interactable = true;
                square.ResetGuide();
                LevelManager.Instance.UpdateSpriteMask();
            }

            guiding = false;
        }
    }

    private List<Square> GetSquares(List<Point> points)
    {
        List<Square> squares = new List<Square>();
        // A null point list gives an empty list, so that step has no input or view squares.
        if(points == null)
        {
            return squares;
        }
        for(int i = 0; i < points.Count; i++)
        {
            // One entry per point, in order, so the finger's two squares come from the first two
            // points.
            squares.Add(LevelManager.Instance.GetSquare(points[i].x, points[i].y));
        }
        return squares;
    }

    private void OnDestroy()
    {
        // Clears Instance only when this object holds it, so destroying a duplicate leaves the
        // registered one in place.
        if(Instance == this)
        {
            Instance = null;
        }
    }
}
