using System.Collections.Generic;

namespace FenriTro.Script
{
    public class EscapeEngineScriptManager
    {
        public List<EscapeEngineScript> scriptList;
        EscapeEngine escapeEngine;

        public EscapeEngineScriptManager(EscapeEngine escapeEngine)
        {
            this.escapeEngine = escapeEngine;
            scriptList = new List<EscapeEngineScript>();
        }

        /// <summary>
        /// Only Immediate scripts are set active here. Any other start type stays inactive until
        /// something outside this method sets bScriptActive.
        /// </summary>
        public EscapeEngineScript AddScript(string filePath, EscapeEngineScript.scriptStartType startType) //method for adding scripts
        {
            EscapeEngineScript script = new EscapeEngineScript(filePath, escapeEngine); //read the script into memory
            script.scriptStartCondition = startType;
            if (startType == EscapeEngineScript.scriptStartType.Immediate)
            {
                script.bScriptActive = true; //used to maintain control over which scripts are made active externally
            }
            scriptList.Add(script);  //add script
            return script;
        }

        public void Update()
        {
            // Every script gets ReadScript called on each update, whether it is active or not, in
            // the order it was added. Adding to scriptList from inside a script's update would
            // throw during the foreach.
            foreach (EscapeEngineScript escapeEngineScript in scriptList) //for each script the manager is managing, get this script to run or process the next command
            {
                escapeEngineScript.ReadScript();
            }
        }
    }
}
