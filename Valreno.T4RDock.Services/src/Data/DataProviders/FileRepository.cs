/*
 * Load and Save work on the whole file every time, with nothing cached. A Load therefore sees the
 * last Save to that path, whichever repository instance made it.
 */
using System;
using System.IO;
using System.Web.Script.Serialization;
using Valreno.MsiAppInstaller;
using Valreno.T4RDock.Repositories;
using Valreno.T4RDock.Services.Logger;

namespace Valreno.T4RDock.Data.DataProviders;

/// <summary>
/// Keeps one item as JSON in a file of the dock's folder in the user's application data.
/// </summary>
public class FileRepository<T> : IRepository<T> where T : new()
{
    private readonly string _path;

    public FileRepository(string fileName)
    {
        // The path is fixed once, under roaming ApplicationData. LoggerInternal writes under
        // LocalApplicationData instead.
        _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PELRELIA", AppInstallConstants.FolderDockTools, fileName);
    }

    public T Load()
    {
        try
        {
            if (File.Exists(_path))
            {
                // If the file deserializes to null, a new T is returned, so Load never gives null.
                return new JavaScriptSerializer().Deserialize<T>(File.ReadAllText(_path)) ?? new T();
            }
        }
        catch (Exception ex)
        {
            // An unreadable or malformed file is logged and then treated like a missing one. The
            // caller gets a fresh T, not an exception.
            LoggerInternal.WriteLine("ErrId:c41b7e20-8f5d-4a3c-9e61-2d7b0f4a8c15\nStored data not readable: " + _path, ex, LogMessageType.Error);
        }

        return new T();
    }

    public void Save(T item)
    {
        // Creates the folder on the first save. Write errors are not caught here and reach the
        // caller.
        Directory.CreateDirectory(Path.GetDirectoryName(_path));
        File.WriteAllText(_path, new JavaScriptSerializer().Serialize(item));
    }
}
