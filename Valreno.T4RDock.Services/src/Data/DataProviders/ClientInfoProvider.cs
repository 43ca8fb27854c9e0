/*
 * Wraps the client's info so that a FileRepository can store it as ClientInfo.json. Each
 * ConstructRepository call gives a new repository on that same file.
 */
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Repositories;

namespace Valreno.T4RDock.Data.DataProviders;

public class ClientInfoProvider
{
    public ClientInfoModel ClientInfo { get; set; }

    public static IRepository<ClientInfoProvider> ConstructRepository()
    {
        return new FileRepository<ClientInfoProvider>("ClientInfo.json");
    }
}
