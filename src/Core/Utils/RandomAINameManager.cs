/*
 * Hands out display names for AI opponents from a fixed list. Init seeds Unity's random generator
 * and shuffles the list once, then GetRandomName walks the shuffled list with a cursor, wrapping
 * to the start when it reaches the end. Each call returns the entry at the next position, and the
 * whole list is used before any position comes up again.
 */
using UnityEngine;

namespace Core.Utils
{
    public class RandomAINameManager : MonoSingleton<RandomAINameManager>
    {
        #region Name data

        /// <summary>
        /// Mixed list of names and nicknames in several scripts; this array is the one that gets
        /// shuffled and read.
        /// </summary>
        private string[] m_nameList = new string[] { "Aiden", "Alex", "Alexander", "Andrew", "Angel", 
            "Anthony", "Austin", "Benjamin", "Brandon", "Brayden", "Caden", "Caleb", "Cameron", 
            "Carter", "Christian", "Chris", "Connor", "Daniel", "David", "Dylan", "Elijah", "Ethan", 
            "Evan", "Gabriel", "Gavin", "Hunter", "Isaac", "Isaiah", "Jack", "Jackson", "Jacob", 
            "James", "Jayden", "John", "Johnny", "Jordan", "Joseph", "Joshua", "Justin", "Landon", 
            "Leo", "Liam", "Logan", "Lucas", "Luke", "Mason", "Matthew", "Michael", "Nathan", 
            "Nicholas", "Noah", "Owen", "Raphael", "Ryan", "Samuel", "Sean", "Tarak", "Tom", "Tyler", 
            "Will", "Zach",
            //Chinese
            "张伟", "王伟", "李伟", "刘伟", "李强", "王磊", "李军 ", "王勇", "张勇", "李杰", "张磊", "王强", "王军", 
            "张杰", "张涛", "王涛", "李明", "王超", "李勇", "刘杰", 
            //Japanese
            "はると", "りく", "はる", "ひなた", "かいと", "あさひ", "そら", "れお", "ゆうと", "とうま", "いつき",
            //Korean
            "민준", "지훈", "현우", "준서", "우진", "건우", "예준", "현준", "도현", "동현",
            "Baller", "Bird", "Blade", "Boomer", "Boss",
            "Buster", "Buzz", "Crusher", "Doc",
            "Frog", "Frosty", "Ghost", "Ice", "Outlaw", "Pants",
            "Phantom", "Playa", "Red", "Rob", "Rubble", "Spike", "Subzero", "Viper", "Wiz",

            "Abigail", "Addison", "Allison", "Alyssa", "Amelia", "Anna", "Arianna", 
            "Ashley", "Aubrey", "Ava", "Avery", "Bella", "Brianna", "Brooklyn", "Charlotte", 
            "Chloe", "Liz", "Ella", "Eva", "Emily", "Emma", "Evelyn", "Gabriella", "Grace", "Hailey", 
            "Hannah", "Isabella", "Jasmine", "Jordan", "Julia", "Juliet", "Kaitlyn", "Kath", "Kayla", 
            "Kaylee", "Kylie", "Lauren", "Layla", "Leah", "Lillian", "Lily", "Mackenzie", "Madeline", 
            "Madison", "Maya", "Megan", "Mia", "Morgan", "Natalie", "Olivia", "Rachel", "Riley", "Samantha", 
            "Sara", "Sarah", "Savannah", "Sofia", "Sydney", "Taylor", "Victoria", "Zoe",
            //Chinese
            "王芳", "王秀英", "李秀英", "李娜", "张秀英", "张敏", "李静", "张丽", "王静", "王丽", "张静", "李敏", "王敏", 
            "刘洋", "李娟", "张艳", "李艳", "王娟", "王秀兰", "王秀兰",
            //Japanese
            "はな", "ひまり", "あかり", "いちか", "さら", "ゆい", "あおい", "にこ", "ひなた", "かんな", "さな",
            //Korean
            "서연", "민서", "지민", "서현", "서윤", "예은", "하은", "지우", "수빈", "윤서",
            "Blaze", "Blueberry", "Bonbon", "Butterfly", "Claws", "Crystal", "Daisy", "Firefly", "Kat", "Lucky",
            "Luna", "Missy", "Moonstone", "Peach", "Queen", "Radar", "Sam", "Shadow", "Snowflake", "Sphinx",
            "Sugar", "Trinity", "Twister", "Venus"};
        /// <summary>
        /// Cursor into m_nameList for the next name; it stays between 0 and Length - 1.
        /// </summary>
        private int m_currentIndex = 0;

        #endregion Name data

        protected override void Init()
        {
            // Seeds UnityEngine.Random from the system tick count so its sequence differs between
            // launches; this must happen before Shuffle runs.
            UnityEngine.Random.InitState(System.Environment.TickCount);
            m_nameList.Shuffle();
        }

        /// <summary>
        /// If this is called before Init has shuffled the list, names come back in declaration
        /// order.
        /// </summary>
        public string GetRandomName()
        {
            string nextName = m_nameList[m_currentIndex];
            ++m_currentIndex;
            // Wraps without reshuffling, so the second pass repeats the first order: with 3 names,
            // calls 1 to 3 return indices 0, 1 and 2, and call 4 returns index 0 again.
            if (m_currentIndex >= m_nameList.Length)
            {
                m_currentIndex = 0;
            }
            return nextName;
        }
    }
}
