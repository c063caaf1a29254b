/*
 * Callback signature that receives a Profile dto.
 */
using JobseekerApp.Dtos;

namespace JobseekerApp.Service
{
    public delegate void ProfileUpdateHandler(Profile profile);
}
