/*
 * A user account from the Users table: the sign-in name, the stored password hash, the role
 * ("Admin" or another role), whether the account is active, and the business profile that
 * ManagementForm asks for when it is incomplete.
 */
namespace DalriZo.Models
{
    public class User
    {
        /// <summary>Users.Id.</summary>
        public int Id { get; set; }

        /// <summary>The unique sign-in name.</summary>
        public string Username { get; set; } = string.Empty;

        /// <summary>The SHA-256 hash of the password, as upper-case hex.</summary>
        public string Password { get; set; } = string.Empty;

        /// <summary>"Admin" or another role; every role check compares with "Admin".</summary>
        public string Role { get; set; } = string.Empty;

        /// <summary>False for a disabled account, which cannot sign in.</summary>
        public bool IsActive { get; set; } = true;

        /// <summary>The business name of the profile.</summary>
        public string? BusinessName { get; set; }

        /// <summary>The business location of the profile.</summary>
        public string? BusinessLocation { get; set; }

        /// <summary>The business phone number of the profile.</summary>
        public string? PhoneNumber { get; set; }

        /// <summary>When the account was created.</summary>
        public DateTime CreatedAt { get; set; }

        /// <summary>True once the business profile has been filled in.</summary>
        public bool BusinessProfileCompleted { get; set; }
    }
}
