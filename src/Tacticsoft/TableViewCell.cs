using UnityEngine;

namespace Tacticsoft
{
    /**
     * This is the base class that you should subclass and attach to your
     * cell prefabs.
     * This code was pulled out the TableView source to make it easier to 
     * see how your subclass' ReuseIdentifier should work
     */
    public class TableViewCell : MonoBehaviour
    {
        /// <summary>
        /// Defaults to the runtime type name, so each subclass gets its own identifier unless it
        /// overrides this.
        /// </summary>
        virtual public string reuseIdentifier {
            get { return this.GetType().Name; }
        }
    }
}
