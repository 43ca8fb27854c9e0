namespace Valreno.T4RDock.Repositories
{
    /// <summary>
    /// FileRepository, the implementation here, needs a T with a parameterless constructor.
    /// </summary>
    public interface IRepository<T>
    {
        /// <summary>The stored item, or a new one where none is stored yet; never null.</summary>
        T Load();

        void Save(T item);
    }

    public interface IMapper<TSource, TTarget>
    {
        TTarget Map(TSource source);
    }
}
