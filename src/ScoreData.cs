/*
 * Keeps best results per character and difficulty as Vector2 values, with the score in x and the
 * time in seconds in y. It also holds each character's best, an overall best and a completion flag
 * per pair. AddScore is the only method that raises records; the getters floor scores to int and
 * format times as text.
 */
using System;
using UnityEngine;

[Serializable]
public class ScoreData
{
    // JsonUtility skips jagged arrays, so each character's row per difficulty is an object of its own.
    [Serializable]
    private class Row<T>
    {
        public T[] values;
        public Row(int count) { values = new T[count]; }
        /// <summary>
        /// Returns a reference, so _scores[i][j].x = ... writes into the stored array rather than
        /// into a copy.
        /// </summary>
        public ref T this[int index] { get { return ref values[index]; } }
    }

    [SerializeField] private Row<Vector2>[] _scores;
    [SerializeField] private Vector2[] _highScores;
    [SerializeField] private Row<bool>[] _completed;
    [SerializeField] private Vector2 _bestScore;

    public ScoreData(bool debug = false)
    {
        // In debug mode every score gets an infinite x and every pair is marked completed.
        Vector2 defaultValue = debug ? Vector2.right * float.PositiveInfinity : Vector2.zero;

        // Arrays get one slot per enum value and are indexed by casting the enum to int.
        int characterCount = Enum.GetValues(typeof(PlayerCharacter)).Length;
        int difficultyCount = Enum.GetValues(typeof(Difficulty)).Length;

        _scores = new Row<Vector2>[characterCount];
        _completed = new Row<bool>[characterCount];
        _highScores = new Vector2[characterCount];
        _bestScore = defaultValue;
        for (int i = 0; i < characterCount; i++)
        {
            _scores[i] = new Row<Vector2>(difficultyCount);
            _completed[i] = new Row<bool>(difficultyCount);
            _highScores[i] = defaultValue;
            for (int j = 0; j < difficultyCount; j++)
            {
                _scores[i][j] = defaultValue;
                _completed[i][j] = debug;
            }
        }
    }

    public int BestScore { get { return Mathf.FloorToInt(_bestScore.x); } }
    public string BestTimeString { get { return ConvertTime(_bestScore.y); } }
    public float BestTime { get { return _bestScore.y; } }

    private string ConvertTime(float time)
    {
        int hours = Mathf.FloorToInt(time / 3600f);
        // Example: 3725.5 s gives hours "01:", minutes "02" and seconds 5.5 as "05.5", padded to
        // "05.50", so "01:02:05.50". 65 s gives "01:05.00", with no hour part.
        string hourString = hours <= 0 ? string.Empty : (hours < 10 ? "0" + hours.ToString() + ":" : hours.ToString() + ":");
        int minutes = Mathf.FloorToInt((time % 3600f) / 60f);
        string minuteString = minutes < 10 ? "0" + minutes.ToString() : minutes.ToString();
        float secounds = Mathf.Round((time % 3600f) % 60f * 1000f) / 1000f;
        string secoundString = secounds < 10 ? "0" + secounds.ToString() : secounds.ToString();
        // A whole number of seconds such as "05" gets the dot before the zero padding.
        if (secoundString.Length == 2) secoundString += ".";
        while (secoundString.Length < 5) secoundString += "0";
        return hourString + minuteString + ":" + secoundString;
    }

    public int GetScore(PlayerCharacter character, Difficulty difficulty)
    {
        return Mathf.FloorToInt(_scores[(int)character][(int)difficulty].x);
    }

    public float GetTime(PlayerCharacter character, Difficulty difficulty)
    {
        return _scores[(int)character][(int)difficulty].y;
    }

    public string GetTimeString(PlayerCharacter character, Difficulty difficulty)
    {
        return ConvertTime(_scores[(int)character][(int)difficulty].y);
    }

    public bool GetCompletion(PlayerCharacter character, Difficulty difficulty)
    {
        return _completed[(int)character][(int)difficulty];
    }

    public void SetCompletion(PlayerCharacter character, Difficulty difficulty)
    {
        _completed[(int)character][(int)difficulty] = true;
    }

    public int GetBestScore(PlayerCharacter character)
    {
        return Mathf.FloorToInt(_highScores[(int)character].x);
    }

    public float GetBestTime(PlayerCharacter character)
    {
        return _highScores[(int)character].y;
    }

    public string GetBestTimeString(PlayerCharacter character)
    {
        return ConvertTime(_highScores[(int)character].y);
    }

    /// <summary>
    /// Overwrites the pair's record when the new score is not lower. On an equal score the shorter
    /// time is kept: stored (100, 50) with new (100, 40) gives (100, 40). Returns true only when
    /// the score strictly beats the character's best, and the overall best changes only when it too
    /// is strictly beaten. A lower score changes nothing.
    /// </summary>
    public bool AddScore(PlayerCharacter character, Difficulty difficulty, float score, float time)
    {
        if (_scores[(int)character][(int)difficulty].x <= score)
        {
            if (_scores[(int)character][(int)difficulty].x == score)
            {
                time = _scores[(int)character][(int)difficulty].y >= time ? time : _scores[(int)character][(int)difficulty].y;
            }
            _scores[(int)character][(int)difficulty].x = score;
            _scores[(int)character][(int)difficulty].y = time;
            if (_highScores[(int)character].x < score)
            {
                _highScores[(int)character] = _scores[(int)character][(int)difficulty];
                if(_bestScore.x < score)
                {
                    _bestScore = _scores[(int)character][(int)difficulty];
                }
                return true;
            }
        }
        return false;
    }
}
