/*
 * Measures drawing strokes from a stream of positions. UpdateStroke starts a stroke on the first
 * position after Clear or DumpStroke and credits movement to it in steps of at least
 * RequiredDistance. DumpStroke ends the stroke, and CalculateResults reports the count and the
 * median length and duration of all recorded strokes, which stay listed until Clear.
 */
using System.Collections.Generic;
using UnityEngine;

public class StrokeRecorder
{
    private class Stroke {
        public float time {get; private set; }
        private float startTime;

        public Stroke() {
            time = 0f;
            startTime = Time.time;
            distance = 0f;
        }

        public float distance { get; set; }

        public void Finish() {
            // Replaces the summed frame times with the time elapsed since construction.
            time = Time.time - startTime;
        }

        public void Add(float time, float distance) {
            this.time += time;
            this.distance += distance;
        }
    }

    private Stroke stroke;
    private List<Stroke> strokes = new List<Stroke>();

    private Vector3 previousControlPoint;
    private Vector3 currentControlPoint;

    public float RequiredDistance = 12f;

    public StrokeRecorder()
    {
    }

    public StrokeResults CalculateResults() {
        StrokeResults results = new StrokeResults();

        results.nStrokes = strokes.Count;

        if (strokes.Count > 0) {
            strokes.Sort((Stroke x, Stroke y) => {
               return x.distance.CompareTo(y.distance);
            });
            // For an odd count both indices hit the middle; for 4 strokes it averages indices 1
            // and 2. Sorting reorders the list in place.
            results.medianLength = (strokes[(strokes.Count - 1) / 2].distance + strokes[strokes.Count / 2].distance) / 2f;
            strokes.Sort((Stroke x, Stroke y) => {
               return x.time.CompareTo(y.time);
            });
            results.medianTime = (strokes[(strokes.Count - 1) / 2].time + strokes[strokes.Count / 2].time) / 2f;
        }
        else {
            results.medianLength = 0f;
            results.medianTime = 0f;
        }

        return results;
    }

    public struct StrokeResults {
        public float medianLength;
        public float medianTime;
        public int nStrokes;
    }

    public void UpdateStroke(Vector3 newPos) {
        currentControlPoint = newPos;

        if (stroke == null)
        {
            stroke = new Stroke();
            strokes.Add(stroke);

            previousControlPoint = currentControlPoint;
        }

        float distance = Vector3.Distance(currentControlPoint, previousControlPoint);
        // Shorter moves are not lost: the previous point stays put, so steps of 5 along a line are
        // accepted once they total 15.
        if (distance >= RequiredDistance)
        {
            // Only the accepting frame's deltaTime is added, not the frames in between.
            stroke.Add(Time.deltaTime, distance);
            previousControlPoint = currentControlPoint;
        }
    }

    public void Clear()
    {
        strokes.Clear();

        stroke = null;
    }

    public void DumpStroke()
    {
        if (stroke != null) {
            stroke.Finish();
            stroke = null;
        }
        // The next UpdateStroke overwrites both points anyway, since stroke is now null.
        currentControlPoint = new Vector3(0f, 0f, 0f);
        previousControlPoint = new Vector3(0f, 0f, 0f);
    }
}
