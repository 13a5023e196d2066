/*
 * A category of services.
 */
namespace DalriZo.Models
{
    public class ServiceCategory
    {
        /// <summary>ServiceCategories.Id.</summary>
        public int Id { get; set; }

        /// <summary>The category name.</summary>
        public string Name { get; set; } = string.Empty;
    }
}
