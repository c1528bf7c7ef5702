/*
 * Wraps a newly created CustomUserProfileModel: ProfileName reads and writes the model's name,
 * raising a notification only on a real change, and Id exposes the model's Guid read-only. The
 * constructor always creates a new model, so no existing profile is wrapped.
 */
using ZentaTia.Models;
using System;

namespace ZentaTia.ViewModel
{
    public class CustomUserProfileViewModel : ViewModelBase
    {

        private ZentaTia.Models.CustomUserProfileModel _model;

        public CustomUserProfileViewModel()
        {
            _model = new CustomUserProfileModel();
        }

        public string ProfileName
        {
            get { return _model.ProfileName; }
            set
            {
                if (_model.ProfileName != value)
                {
                    _model.ProfileName = value;
                    OnPropertyChanged("ProfileName");
                }
            }
        }

        public Guid Id
        {
            get
            {
                return _model.Id;
            }
        }



    }
}
