namespace LfAuthenticationLib
{
    
}
