using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows Load and Save buttons only after CheckICloud has found an OS major version of 5 or more
/// and cloud storage available.
/// </summary>
public class TestICloudScript : MonoBehaviour
{
    const string kCloudSaveName = "save.data";

    private bool _showButton = false; 

    void OnGUI()
    {
        if(_showButton)
        {
            if (GUILayout.Button("Load", GUILayout.Height(64)))
            {
                ICloudLoadButton();
            }
            if (GUILayout.Button("Save", GUILayout.Height(64)))
            {
                StartCoroutine(ICloudSave());
            }
        }

    }

    public void CheckICloud()
    {
        // Takes the text after the last space of the OS string and splits it on dots, so "iPhone
        // OS 6.1" gives the parts "6" and "1".
        string[] versionParts = SystemInfo.operatingSystem.Substring(SystemInfo.operatingSystem.LastIndexOf(' ') + 1).Split('.');
        int firstNumber = 4;

        // TryParse sets firstNumber to 0 on failure, so an unparsable version hides the buttons
        // instead of keeping the default of 4.
        int.TryParse(versionParts[0], out firstNumber);
        if (firstNumber < 5)
        {
            _showButton = false;
        }
        else
        {
            // This forces it to check again, in case the user signed in and they hit the save button
            FileManager.CheckCloudStorageAvailability();
            _showButton = FileManager.CloudStorageAvailable;
        }
        Debug.Log("CheckICloud(): " + firstNumber + " CloudStorageAvailable: " + FileManager.CloudStorageAvailable);        
    }

    static string ICloudSaveFilePath
    {
        // Both the local copy and the cloud path are derived from this one persistent-data path.
        get { return Path.Combine(Application.persistentDataPath, kCloudSaveName); }
    }



    #region ICloud_Load

    // iCloud load. Should be hooked to load button for iCloud. This example implies that 
    // you have synchronized file called kCloudSaveName in ICloud. We download it and then
    // store it at the local save path.
    private void ICloudLoadButton()
    {
        StartCoroutine(ICloudLoad());
    }

    IEnumerator ICloudLoad()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // check if cloud is available
            // to get the proper status in build first call FileManager.CheckCloudStorageAvailability();
            if (FileManager.CloudStorageAvailable)
            {
                string cloudSavePath = null;
                // Starts true so the wait loop below runs until the lookup callback reports either
                // a path or a missing file.
                bool fileExists = true;

                // load file info from ICloud
                FileManager.FindFilePathInCloud(kCloudSaveName, (fileData) =>
                {
                    if (fileData.Exists)
                    {
                        cloudSavePath = fileData.Path;
                    }
                    fileExists = fileData.Exists;
                });

                // wait until file is loaded
                while (string.IsNullOrEmpty(cloudSavePath) && fileExists)
                {
                    yield return null;
                }

                if (fileExists)
                {
                    Debug.Log("iCloudLoad(): File Found In iCloud");

                    byte[] fileBuffer = null;
                    bool loadComplete = false;

                    // load file content from ICloud

                    FileManager.LoadFile(cloudSavePath, (result) =>
                    {
                        fileBuffer = result.Data;
                        loadComplete = true;
                    });


                    // wait until load is complete
                    while (!loadComplete)
                    {
                        yield return null;
                    }

                    Debug.Log("iCloudLoad(): Load complete");
                    if (fileBuffer != null)
                    {
                        // save content locally
                        FileManager.SaveFile(ICloudSaveFilePath, fileBuffer);
                    }
                    else
                    {
                        // A null buffer ends the coroutine without writing the local file, so the
                        // existing local save stays in place.
                        yield break;
                    }
                }
                else
                {
                    Debug.Log("iCloudLoad(): File Not Found In iCloud");
                }
            }
        }
        
    }

    #endregion

    #region ICloud_Save
    // iCloud save. Should be hooked to save button for iCloud. We load the local save
    // file and then upload its data to ICloud
    IEnumerator ICloudSave()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (FileManager.CloudStorageAvailable)
            {
                string _cloudPath = FileManager.ConvertLocalPathToCloudPath(ICloudSaveFilePath);

                byte[] fileBuffer = null;
                bool loadComplete = false;

                FileManager.LoadFile(ICloudSaveFilePath, (result) =>
                {
                    fileBuffer = result.Data;
                    loadComplete = true;
                });

                // wait until load is complete
                while (!loadComplete)
                {
                    yield return null;
                }

                // The buffer is null when there is no local save; then nothing is written to the
                // cloud.
                if (fileBuffer != null)
                {
                    FileManager.SaveFile(_cloudPath, fileBuffer);
                    //save the file
                }
            }
        }
    }
    #endregion

}
