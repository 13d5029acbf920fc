// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.GlobalVariables: the variables shared by all trees, by name.
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime
{
    public partial class GlobalVariables
    {
        private static GlobalVariables instance;

        private readonly Dictionary<string, SharedVariable> variables = new Dictionary<string, SharedVariable>();

        public static GlobalVariables Instance
        {
            get
            {
                if (instance == null)
                {
                    // Starts empty in this stub, unlike Behavior Designer, which loads its global
                    // variables asset.
                    instance = new GlobalVariables();
                }
                return instance;
            }
        }

        public void SetVariable(string name, SharedVariable item)
        {
            variables[name] = item;
        }
    }
}
