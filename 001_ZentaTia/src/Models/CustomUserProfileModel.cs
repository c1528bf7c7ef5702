/*
 * Extends the user profile model with an identifier generated once per instance.
 */
using System;
using System.Text.Json.Serialization;

namespace ZentaTia.Models;

public class CustomUserProfileModel : UserProfileModel
{
  public readonly Guid Id = Guid.NewGuid();
}
