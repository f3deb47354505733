namespace P31RestKit
{
  

}
