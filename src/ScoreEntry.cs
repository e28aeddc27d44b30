/*
 * Record pairing a name with a score and a position, all set by the constructor and changeable
 * afterwards.
 */
namespace NeonJumper
{
    class ScoreEntry
    {

        public ScoreEntry(string name, int score, int position) 
        {
            Name = name;
            Score = score;
            Position = position;
        }

        public string Name { get; set; }
        public int Score { get; set; }

        public int Position { get; set; }
    }
}
