/*
 * Loads the session manager by reflection, initializes it and copies its installation sets into
 * InstallationSet objects. Each set copies its products and their extensions, so the whole tree is
 * built eagerly in the constructor, with progress written to the console. InstallationSetsList
 * keeps the session manager's order, and every failure surfaces as a plain Exception whose message
 * starts with "Initializing the ISessionManager interface failed."
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Reflection;
using torneTec.SessionManagerInterfaces;

namespace torneTec.SetupGen.InstallationInformationAdapter
{
    public class InstallationInformation
    {
        #region Members

        private ISessionManager sm;
        private readonly List<IInstallationSet> listInstSetsSessionmanager;
        
        private IList<InstallationSet> installationSetsList = new List<InstallationSet>();
        public IList<InstallationSet> InstallationSetsList
        {
            get { return installationSetsList; }
            private set { installationSetsList = value; }
        }

        #endregion

        #region C'tor

        public InstallationInformation()
        {
            string winpath = System.Environment.ExpandEnvironmentVariables(@"%WINDIR%\assembly");
            Console.WriteLine("searching: SessionManagerInterfaces.dll");
            try
            {
                // Binding by full display name requires the exact name, version, culture and
                // public key token; if the assembly can't be found or loaded, Assembly.Load throws
                // and the catch below reports it.
                Assembly assemblySM = Assembly.Load("SessionManager, Version=1.0.0.0, Culture=neutral, PublicKeyToken=f9604847d8afbfbb");
                System.Type type = assemblySM.GetType("torneTec.SessionManager.InstallationSetServer");
                if(type != null)
                {
                    object obj = assemblySM.CreateInstance("torneTec.SessionManager.InstallationSetServer");
                    // The cast throws InvalidCastException if the created object does not
                    // implement ISessionManager.
                    sm = (ISessionManager)obj; 
                }
                if(sm != null)
                {
                    sm.Initialize();
                    Console.WriteLine("creating list");
                    listInstSetsSessionmanager = new List<IInstallationSet>(sm.InstallationSets);              
                    foreach(var curInstSet in listInstSetsSessionmanager)
                    {
                        Console.WriteLine("adding curInstSet");
                        var instSet = new InstallationSet(curInstSet);
                        InstallationSetsList.Add(instSet);
                    }
                }
                else
                {
                    // This exception is caught by the handler below and wrapped again, so the
                    // final message reads "Initializing the ISessionManager interface failed.
                    // Reason: Initializing the ISessionManager failed."
                    string message =  string.Format("Initializing the ISessionManager failed.");
                    Console.WriteLine(message);
                    throw new Exception(message);
                }

            }
            catch (Exception e)
            {
                string message =  string.Format("Initializing the ISessionManager interface failed. Reason: {0}", e.Message);
                Console.WriteLine(message);
                throw new Exception(message);
            }
        }

        
        #endregion
    }
}
