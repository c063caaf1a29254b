namespace JobseekerApp.Model
{
    /// <summary>
    /// Read-only wrapper that shows a single value as Name, for list cells that bind Name.
    /// </summary>
    public class RO<T>
    {
        public RO(T name)
        {
            Name = name;
        }

        public T Name { get; }
    }
}
